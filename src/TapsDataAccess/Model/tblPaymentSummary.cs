/*
 * Stored payment result: gateway fields kept as text, plus the order id, payment method, creation
 * date and auth code. OrderId is a required int, but no navigation to tblOrder is mapped, so EF
 * neither loads the order nor declares a foreign key for it.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace TapsDataAccess.Model
{
    public class tblPaymentSummary
    {
        [Key]
        public int id { get; set; }
        public string MerchantId { get; set; }
        public string TxnModel { get; set; }
        public string RefNo { get; set; }
        /// <summary>
        /// Amounts are strings exactly as received, so sorting or summing them needs parsing.
        /// </summary>
        public string TxnAmt { get; set; }
        public string TxnCur { get; set; }
        public string TxnDesc { get; set; }
        public string TxnId { get; set; }
        public string TxnStatus { get; set; }
        public string ErrDesc { get; set; }
        public string Version { get; set; }
        public string Signature { get; set; }
        public string SettlementAmt { get; set; }
        public string SettlementCur { get; set; }
        public int OrderId { get; set; }
        public DateTime? CreatedDate { get; set; }
        public string PaymentMethod { get; set; }
        public string Remark { get; set; }
        public string AuthCode { get; set; }
    }
}
