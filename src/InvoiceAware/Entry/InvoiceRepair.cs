/*
 * Invokes a public service by its full name through ServiceFactory, passing the two invoice
 * strings as its argument array, and returns 0 whatever happens.
 */
using System;
using Aisino.FTaxBase;
using Aisino.Framework.Plugin.Core.Service;

namespace InvoiceAware.Entry
{
    class InvoiceRepair
    {
        private static String mRepairMethodName = "Aisino.Fwkp.Fpkj.FPXiuFuSingleShareMethods";
        public static int Do(String fpdm, String fphm)
        {
            Object[] args = { fpdm, fphm };
            ServiceFactory.InvokePubService(mRepairMethodName, args);
            return 0;
        }
    }
}
