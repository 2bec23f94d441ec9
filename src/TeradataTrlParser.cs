namespace Quest.Toad.Teradata
{
    internal static class TeradataTrlParser
    {
        /// <summary>
        /// Removes the quotes around a Teradata identifier
        /// </summary>
        internal static string Unquote(string identifier)
        {
            // A new scheme is created on every call; nothing is kept between calls.
            return new TeradataScheme().Unquote(null, identifier, true);
        }
    }
}
