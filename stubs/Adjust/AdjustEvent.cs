// Stand-in for the Adjust SDK for Unity's event (no tracking service here): keeps the token, revenue, currency and
// transaction id set on it.
namespace com.adjust.sdk
{
    public class AdjustEvent
    {
        public readonly string eventToken;
        public double? revenue { get; private set; }
        public string currency { get; private set; }
        public string transactionId { get; private set; }

        public AdjustEvent(string eventToken)
        {
            this.eventToken = eventToken;
        }

        public void setRevenue(double amount, string currency)
        {
            this.revenue = amount;
            this.currency = currency;
        }

        public void setTransactionId(string transactionId)
        {
            this.transactionId = transactionId;
        }
    }
}
