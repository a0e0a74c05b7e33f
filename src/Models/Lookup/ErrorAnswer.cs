namespace Taps5.Models.Lookup
{
    /// <summary>A one-value answer: its value is sent as "error", as the back office's media answers are.</summary>
    public class ErrorAnswer<T>
    {
        public ErrorAnswer(T error)
        {
            this.error = error;
        }

        public T error { get; set; }
    }
}
