using System;

namespace Example
{
    /// <summary>
    /// Does the host program's part and no more: hands its first argument to the plug-in and prints
    /// the number it returns.
    /// </summary>
    class Program
    {
        static void Main(string[] args)
        {
            Console.WriteLine(InvoiceAware.XEntrys.RequestEntry(args[0]));
        }
    }
}
