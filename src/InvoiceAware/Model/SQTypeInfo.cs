/*
 * JSON record for one tax card entry. The constructor pre-creates taxRate so that rates can be
 * added straight away.
 */
using System;
using System.Collections.Generic;
namespace InvoiceAware.Model
{
    public class SQTypeInfo
    {
        public SQTypeInfo()
        {
            type = String.Empty;
            taxRate = new List<double>();
        }
        public double dzkpxe;
        public String type;
        public List<double> taxRate;
    }
}
