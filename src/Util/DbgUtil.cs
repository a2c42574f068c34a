/*
 * Formats a line holding the time, milliseconds, thread name and message. An unnamed thread is
 * shown as "null".
 */
using System;
using System.Threading;
namespace Util
{
    public class DbgUtil
    {
        public static void PrintLog(String msg)
        {
            string threadName = Thread.CurrentThread.Name;
            if (String.IsNullOrEmpty(threadName))
            {
                threadName = "null";
            }
            string.Format("Times:{0}-{1}  Thread:{2}  Msg:{3}", DateTime.Now.ToString("HH-mm-ss"), DateTime.Now.Millisecond.ToString(), threadName, msg);

        }
    }
}
