/*
 * Acts as a JSON-driven entry point. RequestEntry parses the input and dispatches on "action". On
 * the first call it finds or loads the print assembly and caches reflected methods of its FPPrint
 * type in static fields. A "print" request turns the type code into a type name and runs the
 * repair service for the invoice. It then creates a printer object with position offsets and
 * prints it through the cached methods. "taxRate" hands off to TaxCardUtil.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Web.Script.Serialization;
using InvoiceAware.Model;
using InvoiceAware.Entry;
namespace InvoiceAware
{
    public class XEntrys
    {
        #region "private:init"
        /// <summary>
        /// Set before loading, so if loading throws, later calls skip it. The method fields then
        /// stay null, and FPPrint returns 1.
        /// </summary>
        static bool mInit = false;

        static int InitEntryOnce(string input)
        {
            if (true == mInit)
            {
                return 0;
            }
            mInit = true;
            LogInfo(input);
            LoadFPPrintModule();
            return 0;
        }
        #endregion

        #region "private:utils"
        static void LogInfo(string info)
        {

        }
        /// <summary>
        /// Unknown names, the empty one included, fall back to "s". The three names that
        /// FPBwTypeToAsType produces map to "s", "c" and "p".
        /// </summary>
        static string GetInvoiceType(string type)
        {
            switch (type)
            {
                case "普通发票":
                case "农产品销售发票":
                case "收购发票": return "c";
                case "专用发票": return "s";
                case "机动车销售统一发票": return "j";
                case "货物运输业增值税专用发票": return "f";
                case "电子增值税普通发票": return "p";
                case "增值税普通发票(卷票)": return "q";
                default: return "s";
            }
        }

        static Assembly GetAssemblyByName(String name)
        {
            return AppDomain.CurrentDomain.GetAssemblies().
                   SingleOrDefault(assembly => assembly.GetName().Name == name);
        }
        static string PathJoin(string path, string filename)
        {
            return path + filename;
        }
        #endregion
        #region "private:load FPPrint"
        static Assembly mAssemblyFwkpPrint = null;
        static Type mFPPrintType = null;
        static MethodInfo mFPPrintCreate = null;
        static MethodInfo mFPPrintPreview = null;
        static MethodInfo mFPPrintPrint = null;
        static MethodInfo mFPPrintCreateWithArgs = null;
        static MethodInfo mFPPrintPrintSilent = null;
        /// <summary>
        /// An already loaded copy of the assembly is reused, and the DLL in the base directory is
        /// loaded only as a fallback.
        /// </summary>
        static void LoadFPPrintModule()
        {
            mAssemblyFwkpPrint = GetAssemblyByName("Aisino.Fwkp.Print");
            if (mAssemblyFwkpPrint == null)
            {
                mAssemblyFwkpPrint = Assembly.LoadFile(PathJoin(AppDomain.CurrentDomain.BaseDirectory, "Aisino.Fwkp.Print.dll"));
            }
            mFPPrintType = mAssemblyFwkpPrint.GetType("Aisino.Fwkp.Print.FPPrint");
            // Overloads are told apart by substring matches on their signature text.
            // "Print(Boolean)" is not found inside "Print(Boolean, Int32)", and the four-argument
            // Create text is not found inside the eight-argument one. Each field therefore gets
            // its own overload, and the last match wins.
            foreach (MethodInfo mi in mFPPrintType.GetMethods())
            {
                if (mi.ToString().Contains("Aisino.Fwkp.Print.IPrint Create(System.String, System.String, Int32, Boolean, System.String, Int32, Int32, Boolean)"))
                    mFPPrintCreateWithArgs = mi;
                if (mi.ToString().Contains("Aisino.Fwkp.Print.IPrint Create(System.String, System.String, Int32, Boolean)"))
                    mFPPrintCreate = mi;
                if (mi.ToString().Contains("Void Preview()"))
                    mFPPrintPreview = mi;
                if (mi.ToString().Contains("Void Print(Boolean)"))
                    mFPPrintPrint = mi;
                if (mi.ToString().Contains("Void Print(Boolean, Int32)"))
                    mFPPrintPrintSilent = mi;
            }
            LogInfo("LoadFPPrintModule:" + mAssemblyFwkpPrint.FullName);
        }

        #endregion "private:load FPPrint"

        #region "private:invoke api definition"

        /// <summary>
        /// Any other code gives an empty string, which makes FPPrint return 1.
        /// </summary>
        static string FPBwTypeToAsType(string type)
        {
            switch (type)
            {
                case "004": return "专用发票";
                case "007": return "普通发票";
                case "026": return "电子增值税普通发票";
                default: return "";
            }
        }

        /// <summary>
        /// Returns 0 after printing, 1 for an unknown type or missing print methods, and 2 when
        /// creating or printing throws. A missing type, fpdm or fphm key throws, and RequestEntry
        /// turns that into -2.
        /// </summary>
        static int FPPrint(Dictionary<string, Object> param)
        {
            string type = FPBwTypeToAsType(param["type"].ToString());
            string fpdm = param["fpdm"].ToString();
            string fphm = param["fphm"].ToString();
            string top = "0";
            string left = "0";
            // Runs before any check, so the service is called even when the request then returns
            // 1.
            InvoiceRepair.Do(fpdm, fphm);
            //make up string
            if (param.ContainsKey("top") && param["top"].ToString().Length > 0)
            {
                top = param["top"].ToString();
            }
            if (param.ContainsKey("left") && param["left"].ToString().Length > 0)
            {
                left = param["left"].ToString();
            }
            LogInfo(String.Format("{0} {1} {2} {3} {4}", type, fpdm, fphm, top, left));
            if (type == "" || mFPPrintCreateWithArgs == null || mFPPrintPrintSilent == null)
            {
                return 1;
            }
            try
            {
                // fphm, top and left must parse as integers, or the catch returns 2. For example,
                // top "5" with left "" gives offsets 5 and 0. The null target means Create is
                // static.
                object[] paramArray = { GetInvoiceType(type), fpdm, int.Parse(fphm), true, "", int.Parse(top), int.Parse(left), false };
                object invokeRes = mFPPrintCreateWithArgs.Invoke(null, paramArray);
                paramArray = new object[] { false, 1 };
                mFPPrintPrintSilent.Invoke(invokeRes, paramArray);
            }
            catch (Exception e)
            {
                LogInfo(String.Format("Crash At FPPrint: {0} {1} {2} {3}", type, fpdm, fphm, e.ToString()));
                return 2;//FPPrint Crash
            }
            return 0;
        }


        #region "public:invoke api list"

        /// <summary>
        /// For "print", the input needs a "param" object holding type, fpdm, fphm and optional top
        /// and left. Unknown actions return -1, and any exception returns -2.
        /// </summary>
        public static int RequestEntry(string inputJson)
        {
            try
            {
                LogInfo(inputJson);
                InitEntryOnce("");
                //deserialize inputJson, and call appropriate function
                JavaScriptSerializer jsSerializer = new JavaScriptSerializer();
                // A JSON object comes back as Dictionary<string, object>, which lets
                // dyObj["param"] bind to FPPrint's parameter.
                dynamic dyObj = jsSerializer.Deserialize<dynamic>(inputJson);

                switch ((string)dyObj["action"])
                {
                    case "print":
                        return FPPrint(dyObj["param"]);
                    case "taxRate":
                        return TaxCardUtil.GetTaxRate();
                    default:
                        return -1;
                }
            }
            catch(Exception e)
            {//exception means FPPrint Crash
                LogInfo(e.ToString());
                return -2;
            }
        }
        #endregion // "public:invoke api list"
        #endregion // "private:invoke api definition"
    }
}

namespace InvoiceAware.Model
{
    #region "private:MsgInfo"
    class MsgInfo
    {
        public string action;
        public string param;
    };
    class InvoiceNum
    {
        public string fpdm;
        public string fphm;
    };
    #endregion
}
