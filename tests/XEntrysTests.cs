/*
 * Runs XEntrys.RequestEntry on JSON strings and checks its return code together with what it wrote
 * to standard output or to a window file. Each test instance makes its own temporary directory,
 * names it in USER32_WINDOWS, and names a card file inside it in TAXCARD_FILE. Dispose clears both
 * variables and deletes the directory. Request swaps Console.Out for a StringWriter around each
 * call, which is why the assembly attribute keeps the tests from running in parallel.
 */
using System;
using System.IO;
using InvoiceAware;
using Xunit;

// The tests set environment variables and capture standard output, so none may run beside another.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace InvoiceAware.Tests
{
    public class XEntrysTests : IDisposable
    {
        /// <summary>
        /// xUnit builds a new instance for every test, so each test gets a fresh, empty directory
        /// under a random name.
        /// </summary>
        private readonly string mDir = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
        private readonly string mCard;

        public XEntrysTests()
        {
            Directory.CreateDirectory(mDir);
            // Only the path is set here and no file is written, so a test that does not write it
            // sees no card.
            mCard = Path.Combine(mDir, "card.txt");
            // The host has its print module loaded before it calls the plug-in.
            typeof(Aisino.Fwkp.Print.FPPrint).Assembly.GetName();
            // The taxRate test creates a BackGroundTitle file in this directory and reads back
            // what RequestEntry wrote into it.
            Environment.SetEnvironmentVariable("USER32_WINDOWS", mDir);
            Environment.SetEnvironmentVariable("TAXCARD_FILE", mCard);
        }

        public void Dispose()
        {
            Environment.SetEnvironmentVariable("USER32_WINDOWS", null);
            Environment.SetEnvironmentVariable("TAXCARD_FILE", null);
            Directory.Delete(mDir, true);
        }

        /// <summary>
        /// Calls RequestEntry and returns its code with the lines it wrote to standard output.
        /// </summary>
        private static int Request(string json, out string[] lines)
        {
            // The original writer is restored in the finally block even if RequestEntry throws, so
            // later output is not lost in a discarded StringWriter.
            TextWriter stdout = Console.Out;
            StringWriter output = new StringWriter();
            Console.SetOut(output);
            try
            {
                int code = XEntrys.RequestEntry(json);
                // Empty entries are dropped so the trailing newline of the last WriteLine adds no
                // empty element.
                lines = output.ToString().Split(new[] { Environment.NewLine }, StringSplitOptions.RemoveEmptyEntries);
                return code;
            }
            finally
            {
                Console.SetOut(stdout);
            }
        }

        [Fact]
        public void UnknownActionAndBadJsonAreRejected()
        {
            string[] lines;
            Assert.Equal(-1, Request("{\"action\":\"nope\"}", out lines));
            Assert.Equal(-2, Request("garbage", out lines));
            Assert.Equal(-2, Request("{\"param\":{}}", out lines));
        }

        [Fact]
        public void PrintRepairsThenPrintsTheInvoice()
        {
            string[] lines;
            // This traces through to the expected Print line: fphm "00012345" comes out as 12345,
            // type "004" as "s", and top and left as 5 and -3.
            int code = Request("{\"action\":\"print\",\"param\":{\"type\":\"004\",\"fpdm\":\"3200191130\",\"fphm\":\"00012345\",\"top\":\"5\",\"left\":\"-3\"}}", out lines);
            Assert.Equal(0, code);
            Assert.Equal(new[]
            {
                "InvokePubService Aisino.Fwkp.Fpkj.FPXiuFuSingleShareMethods 3200191130 00012345",
                "FPPrint.Print s|3200191130|12345|True||5|-3|False|False|1",
            }, lines);
        }

        [Fact]
        public void PrintFailsOnUnknownTypeAndBadNumber()
        {
            string[] lines;
            // The repair line is still written for type 999, so the repair call comes before the
            // type check that returns 1.
            Assert.Equal(1, Request("{\"action\":\"print\",\"param\":{\"type\":\"999\",\"fpdm\":\"3200191130\",\"fphm\":\"00012345\"}}", out lines));
            Assert.Equal(new[] { "InvokePubService Aisino.Fwkp.Fpkj.FPXiuFuSingleShareMethods 3200191130 00012345" }, lines);
            Assert.Equal(2, Request("{\"action\":\"print\",\"param\":{\"type\":\"004\",\"fpdm\":\"3200191130\",\"fphm\":\"12a\"}}", out lines));
        }

        [Fact]
        public void TaxRateSendsEachInvoiceTypeToTheWindow()
        {
            File.WriteAllText(mCard, "InvoiceType_SPECIAL 99999.99 0.13 0.09\nInvoiceType_Normal 10000 0.03\n");
            string window = Path.Combine(mDir, "BackGroundTitle");
            File.WriteAllText(window, "");
            string[] lines;
            Assert.Equal(0, Request("{\"action\":\"taxRate\"}", out lines));
            // Each card line becomes one object in file order, SPECIAL as "004" and Normal as
            // "007", after the leading 523.
            Assert.Equal("523 [{\"dzkpxe\":99999.99,\"type\":\"004\",\"taxRate\":[0.13,0.09]},{\"dzkpxe\":10000,\"type\":\"007\",\"taxRate\":[0.03]}]\n", File.ReadAllText(window));
        }

        [Fact]
        public void TaxRateFailsWithoutCardOrWindow()
        {
            string[] lines;
            // With no card file the result is -1; once a card exists but the window file does not,
            // it is -2.
            Assert.Equal(-1, Request("{\"action\":\"taxRate\"}", out lines));
            File.WriteAllText(mCard, "InvoiceType_Normal 10000 0.03\n");
            Assert.Equal(-2, Request("{\"action\":\"taxRate\"}", out lines));
        }
    }
}
