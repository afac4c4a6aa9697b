namespace ZenleZa.Fram.Framework.Utils.Scripting
{
    /// <summary>
    /// Diagnostics of a checked script, one line each, grouped by severity.
    /// </summary>
    public class FramScriptingErrors
    {
        public string Errors { get; set; }
        public string Warnings { get; set; }
        public string Infos { get; set; }
    }
}
