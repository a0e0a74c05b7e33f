/*
 * Every field is a string, amounts included, so values stay exactly as posted and any check or sum
 * must parse them first. Fifteen of the names match tblPaymentSummary's columns, while Amount,
 * Currency, TransId and Status have no column there.
 */
namespace Taps5.Models.Lookup
{
    /// <summary>The fields a payment gateway posts back to its callback.</summary>
    public class PaymentModel
    {
        public string MerchantId { get; set; }
        public string TxnModel { get; set; }
        public string RefNo { get; set; }
        public string Amount { get; set; }
        public string Currency { get; set; }
        public string Remark { get; set; }
        public string TransId { get; set; }
        public string AuthCode { get; set; }
        public string Status { get; set; }
        public string ErrDesc { get; set; }
        public string Signature { get; set; }
        public string TxnCur { get; set; }
        public string TxnAmt { get; set; }
        public string TxnDesc { get; set; }
        public string TxnId { get; set; }
        public string TxnStatus { get; set; }
        public string Version { get; set; }
        public string SettlementCur { get; set; }
        public string SettlementAmt { get; set; }
    }
}
