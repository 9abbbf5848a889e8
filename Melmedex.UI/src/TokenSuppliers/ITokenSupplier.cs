using System.Collections.Generic;
using Melmedex.Core.TokenProviders;

namespace Melmedex.UI.TokenSuppliers
{
    /// <summary>
    /// Gets the tokens from a string to highlight for UI.
    /// </summary>
    public interface ITokenSupplier
    {
        /// <summary>
        /// Returns true if the tokens have been generated for given input string.
        /// </summary>
        bool Complete { get; }

        /// <summary>
        /// Success of processing the input string for tokenization.
        /// </summary>
        bool Success { get; }

        /// <summary>
        /// Processed String.
        /// </summary>
        string ProcessedString { get; }

        /// <summary>
        /// Position of the cursor within ProcessedString; unsigned, so it is never negative.
        /// </summary>
        uint CursorPosition { get; }

        /// <summary>
        /// Tokens for highlighting ProcessedString; read them only once Complete is true and check
        /// Success before trusting them.
        /// </summary>
        List<UIToken> RetrieveUiTokens();
    }
}
