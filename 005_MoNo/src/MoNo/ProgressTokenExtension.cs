using System.Runtime.CompilerServices;

namespace MoNo
{
    public static class ProgressTokenExtension
    {
        /// <summary>
        /// Shows caption for the token's current step: an empty sub-step under that caption is
        /// opened and closed, so the progress value does not move.
        /// </summary>
        public static void Begin(this IProgressToken token, string caption)
        {
            using (token.Push(0.0, caption))
            {
            }
        }
    }
}
