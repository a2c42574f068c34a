/*
 * Reads the tax card's SQ entries and turns each into an SQTypeInfo holding its amount limit, a
 * three-digit type code and its rates. It serializes the list as JSON and delivers it to the
 * window titled "BackGroundTitle" through WM_COPYDATA. GetTaxRate returns 0 once the message is
 * sent, -1 when no card instance is created and -2 when the window is not found.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Aisino.FTaxBase;
using InvoiceAware.PInvoke;
using PInvoke;
using System.Runtime.InteropServices;
using System.Web.Script.Serialization;
using InvoiceAware.Model;

namespace InvoiceAware.Entry
{
    public class TaxCardUtil
    {
        private const int RECV_DATA_COMMAND_GET_TAXRATE = 523;
        /// <summary>
        /// Any other card type yields an empty string, which is still written into the JSON.
        /// </summary>
        private static string FPAsTypeToBwType(InvoiceType type)
        {
            switch (type)
            {
                case InvoiceType.InvoiceType_SPECIAL:
                    return "004";
                case InvoiceType.InvoiceType_Normal:
                    return "007";
                case InvoiceType.InvoiceType_Committee:
                    return "026";
                default:
                    return "";
            }
        }

        public static int GetTaxRate()
        {
            TaxCard taxCard = TaxCard.CreateInstance((CTaxCardType)7);

            if (taxCard == null)
            {
                Util.DbgUtil.PrintLog("CreateInstance faild");
                return -1;
            }
            List<SQTypeInfo> sq = new List<SQTypeInfo>();

            foreach(PZSQType pz in taxCard.SQInfo.PZSQType)
            {
                SQTypeInfo info = new SQTypeInfo();
                info.dzkpxe = pz.InvAmountLimit;
                info.type = FPAsTypeToBwType(pz.invType);
                foreach(TaxRateType rate in pz.TaxRate)
                {
                    info.taxRate.Add(rate.Rate);
                }
                sq.Add(info);
            }
            JavaScriptSerializer serializer = new JavaScriptSerializer();
            String msg = serializer.Serialize(sq);
            // SendMsg returns false only when the window is missing, so -2 always means there is
            // no receiving window.
            if (!SendMsg(RECV_DATA_COMMAND_GET_TAXRATE, msg)) 
                return -2;

            return 0;
        }
        public static bool SendMsg(int command, String msg)
        {     
            IntPtr hWnd = Win32.FindWindow(null, "BackGroundTitle");
            if(hWnd == IntPtr.Zero)
            {
                Util.DbgUtil.PrintLog("find window faild");
                return false;
            }
            //send msg
            byte[] msgBytes = System.Text.Encoding.GetEncoding("GBK").GetBytes(msg);
            COPYDATASTRUCT cds;
                    
            cds.dwData = (IntPtr)command;//CommParam指令类型
            cds.cbData = (uint)msgBytes.Length;  //传递的数据字节数组的长度
            // SendMessage blocks until the receiver has handled WM_COPYDATA, so the buffer can be
            // freed right after the call. The GBK bytes carry no terminating zero, so cbData is
            // the receiver's only length.
            IntPtr ptr_Data = Marshal.AllocHGlobal(msgBytes.Length);
            Marshal.Copy(msgBytes, 0, ptr_Data, msgBytes.Length);
            cds.lpData = ptr_Data;
            Win32.SendMessage(hWnd, (int)WinMsg.WM_COPYDATA, 0, ref cds);
            Marshal.FreeHGlobal(ptr_Data);

            return true;
        }

    }
}
