namespace Microsoft.Shell
{
    // Windows message identifiers; NativeMethods.MessageHandler only takes them as a type.
    internal enum WM
    {
    }
}
