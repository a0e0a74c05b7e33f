/*
 * Flat view model whose fields up to AuthCode repeat tblPaymentSummary's columns by name, while
 * the last four repeat the PaymentModel fields that the table lacks, so one type can carry either
 * source.
 */
using System;

namespace Taps5.Areas.FrontTaps.Models.Lookup
{
    /// <summary>A stored payment, or a gateway's answer handed to the payment summary page.</summary>
    public class PaymentSummaryList
    {
        public int id { get; set; }
        public int OrderId { get; set; }
        public string MerchantId { get; set; }
        public string TxnModel { get; set; }
        public string RefNo { get; set; }
        /// <summary>
        /// Amounts and currencies are text here, as in the table, so any sum or comparison needs
        /// parsing first.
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
        public DateTime? CreatedDate { get; set; }
        public string PaymentMethod { get; set; }
        public string Remark { get; set; }
        public string AuthCode { get; set; }
        /// <summary>
        /// No tblPaymentSummary column holds Amount, Currency, TransId or Status, so they stay null
        /// unless set from elsewhere.
        /// </summary>
        public string Amount { get; set; }
        public string Currency { get; set; }
        public string TransId { get; set; }
        public string Status { get; set; }
    }
}
