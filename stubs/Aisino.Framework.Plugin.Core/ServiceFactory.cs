// Stand-in for the host program's service registry Aisino.Framework.Plugin.Core. It holds only the
// member that src/ calls: the call is written as one line to standard output, naming the service
// and its arguments in their order.
using System;

namespace Aisino.Framework.Plugin.Core.Service
{
    public class ServiceFactory
    {
        /// <summary>
        /// Writes "InvokePubService NAME ARG ARG ..." to standard output and returns null.
        /// </summary>
        public static Object InvokePubService(String serviceName, Object[] args)
        {
            Console.WriteLine("InvokePubService " + serviceName + " " + String.Join(" ", args));
            return null;
        }
    }
}
