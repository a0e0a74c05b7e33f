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

    /// <summary>A pair: a user with the user's roles.</summary>
    public class c<T1, T2>
    {
        public c(T1 user, T2 roles)
        {
            User = user;
            Roles = roles;
        }

        public T1 User { get; set; }
        public T2 Roles { get; set; }
    }
}
