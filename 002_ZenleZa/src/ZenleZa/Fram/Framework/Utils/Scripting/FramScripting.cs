/*
 * Compiles and runs C# script text through the Roslyn scripting API, using one shared set of
 * assembly references and namespace imports. AddReference and AddImport grow those lists.
 * ExecuteScript and CheckScript build fresh options from them on each call, so additions only
 * affect later calls. ExecuteScript evaluates the script with a context object as its globals.
 * CheckScript only compiles the script and sorts its diagnostics into error, warning and info
 * text.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using Microsoft.CodeAnalysis.CSharp.Scripting;
using Microsoft.CodeAnalysis.Scripting;
using System.Linq;
using System.Threading.Tasks;

namespace ZenleZa.Fram.Framework.Utils.Scripting
{
    public class FramScripting : IFramScripting
    {
        #region Fields

        /// <summary>
        /// Starting references; the lists are instance fields, so additions belong to one instance.
        /// </summary>
        private readonly List<Assembly> Assemblies = new List<Assembly>()
        {
            typeof(Microsoft.CSharp.RuntimeBinder.RuntimeBinderException).Assembly,
            typeof(System.Linq.IQueryable).Assembly,
            typeof(System.Windows.Forms.MessageBox).Assembly
        };

        /// <summary>
        /// Namespaces every script sees without its own using directives.
        /// </summary>
        private readonly List<string> Imports = new List<string>()
        {
            "System",
            "System.Collections",
            "System.Collections.Generic",
            "System.IO",
            "System.Linq",
            "System.Windows.Forms",
            "System.Runtime.InteropServices"
        };

        #endregion Fields

        #region Public Methods

        public void AddReference(Assembly assembly)
        {
            Assemblies.Add(assembly);
        }

        public void AddImport(string import)
        {
            // Whitespace-only input is dropped after trimming, while a null import throws here.
            string trimmed = import.Trim();

            if (string.IsNullOrEmpty(trimmed))
                return;

            Imports.Add(trimmed);
        }

        public async Task ExecuteScript(string script, object context)
        {
            // The script's return value is discarded; compile or runtime failures surface as
            // exceptions from the awaited task.
            await CSharpScript.EvaluateAsync(script, ScriptOptions.Default.AddReferences(Assemblies.ToArray()).WithImports(Imports.ToArray()), context, null);
        }

        public FramScriptingErrors CheckScript(string script, object context)
        {
            FramScriptingErrors scriptingErrors = new FramScriptingErrors();
            // Compiles without running; a null context gives no globals type, so context members
            // are not resolvable.
            var diagnostics = CSharpScript.Create(script, ScriptOptions.Default.AddReferences(Assemblies.ToArray()).WithImports(Imports.ToArray()), globalsType: context?.GetType()).GetCompilation().GetDiagnostics();
            // Each diagnostic is followed by a newline; an empty string means none of that
            // severity.
            scriptingErrors.Errors = diagnostics.Where(d => d.Severity == Microsoft.CodeAnalysis.DiagnosticSeverity.Error).Aggregate("", (errors, current) => errors += (current + "\n"));
            scriptingErrors.Warnings = diagnostics.Where(d => d.Severity == Microsoft.CodeAnalysis.DiagnosticSeverity.Warning).Aggregate("", (errors, current) => errors += (current + "\n"));
            scriptingErrors.Infos = diagnostics.Where(d => d.Severity == Microsoft.CodeAnalysis.DiagnosticSeverity.Info).Aggregate("", (errors, current) => errors += (current + "\n"));
            return scriptingErrors;
        }

        #endregion Public Methods
    }
}
