namespace Melmedex.Utilities
{
    /// <summary>
    /// The kind of a token read by the <see cref="Tokenizer"/>.
    /// </summary>
    public enum TokenClass
    {
        NONE,
        NAME,
        INTEGER,
        FLOAT,
        STRING,
        CHAR,
        DELIMITER,
        COMMENT,
        C_COMMENT
    }
}
