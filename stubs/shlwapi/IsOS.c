/* Stand-in for the Windows shell's IsOS (shlwapi.dll, ordinal 437), which exists only on
   Windows. This machine runs no Windows edition, so no IsOS query holds. The build exports the
   function under the name "#437", the ordinal the caller binds. */
int IsOS(int os)
{
    (void)os;
    return 0;
}
