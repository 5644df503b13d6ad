/*
 * Wraps an Evaluate<string> delegate so that its text is produced only when ToString is called.
 */
namespace Cognex.Utilities
{
    /// <summary>
    /// Lazily evaluate a text resource
    /// </summary>
    public class CultureString
    {
        private Evaluate<string> provider_;
        /// <summary>
        /// Create a new instance of the CultureString class based on the given
        /// evaluator
        /// </summary>
        public CultureString(Evaluate<string> provider)
        {
            this.provider_ = provider;
        }

        /// <summary>
        /// Fetch me the actual string
        /// </summary>
        /// <returns>the text produced by the evaluator</returns>
        public override string ToString()
        {
            // The delegate runs on every call and the result is never cached, so two calls can
            // return different text. A null provider throws here.
            return provider_();
        }
    }
}
