// Stand-in for the host program's print module Aisino.Fwkp.Print and its printer. It holds only
// the two members that src/ invokes by reflection: Create keeps its arguments, and Print writes
// them with its own two to standard output as one line, the invoice as it would go to the printer.
using System;

namespace Aisino.Fwkp.Print
{
    public interface IPrint
    {
        void Print(Boolean showDialog, Int32 copies);
    }

    public class FPPrint : IPrint
    {
        private object[] mArgs;

        /// <summary>
        /// Returns a printable invoice that holds every argument in its order.
        /// </summary>
        public static IPrint Create(String type, String fpdm, Int32 fphm, Boolean flag, String text, Int32 top, Int32 left, Boolean option)
        {
            FPPrint print = new FPPrint();
            print.mArgs = new object[] { type, fpdm, fphm, flag, text, top, left, option };
            return print;
        }

        /// <summary>
        /// Writes "FPPrint.Print" with Create's arguments and then its own, separated by "|".
        /// </summary>
        public void Print(Boolean showDialog, Int32 copies)
        {
            Console.WriteLine("FPPrint.Print " + String.Join("|", mArgs) + "|" + showDialog + "|" + copies);
        }
    }
}
