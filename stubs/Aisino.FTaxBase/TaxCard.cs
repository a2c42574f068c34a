// Stand-in for the host program's tax-card library Aisino.FTaxBase (the card is a device that is
// not here). It holds only the members that src/ calls. The card's contents come from the plain
// text file named by the environment variable TAXCARD_FILE: one line per permitted invoice type,
// holding the InvoiceType (member name, or its number), the amount limit, then its tax rates,
// separated by spaces.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;

namespace Aisino.FTaxBase
{
    /// <summary>
    /// The kind of card asked for; src/ passes it only by number.
    /// </summary>
    public enum CTaxCardType
    {
    }

    public enum InvoiceType
    {
        InvoiceType_SPECIAL,
        InvoiceType_Normal,
        InvoiceType_Committee,
    }

    public class TaxRateType
    {
        public double Rate;
    }

    /// <summary>
    /// One permitted invoice type with its amount limit and tax rates.
    /// </summary>
    public class PZSQType
    {
        public InvoiceType invType;
        public double InvAmountLimit;
        public List<TaxRateType> TaxRate = new List<TaxRateType>();
    }

    public class SQInfo
    {
        public List<PZSQType> PZSQType = new List<PZSQType>();
    }

    public class TaxCard
    {
        public SQInfo SQInfo = new SQInfo();

        /// <summary>
        /// Reads the card from the file named by TAXCARD_FILE; returns null when the variable is
        /// unset or its file is missing, as when no card is present.
        /// </summary>
        public static TaxCard CreateInstance(CTaxCardType type)
        {
            string file = Environment.GetEnvironmentVariable("TAXCARD_FILE");
            if (String.IsNullOrEmpty(file) || !File.Exists(file))
            {
                return null;
            }
            TaxCard card = new TaxCard();
            foreach (string line in File.ReadAllLines(file))
            {
                string[] fields = line.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
                if (fields.Length == 0)
                {
                    continue;
                }
                PZSQType pz = new PZSQType();
                pz.invType = (InvoiceType)Enum.Parse(typeof(InvoiceType), fields[0]);
                pz.InvAmountLimit = double.Parse(fields[1], CultureInfo.InvariantCulture);
                for (int i = 2; i < fields.Length; i++)
                {
                    pz.TaxRate.Add(new TaxRateType { Rate = double.Parse(fields[i], CultureInfo.InvariantCulture) });
                }
                card.SQInfo.PZSQType.Add(pz);
            }
            return card;
        }
    }
}
