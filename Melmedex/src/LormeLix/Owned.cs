namespace LormeLix
{
    /// <summary>
    /// My first owned id attempt
    /// </summary>
    public static class Owned
    {
        /// <summary>
        /// AppFramework applications should always use this method to create ids for Owned.
        /// Note that this is a static helper. 
        /// Using an instance method seemed too complex by itself...
        /// </summary>
        /// <typeparam name="T">the data type that is the owner of this id</typeparam>
        /// <param name="id">the id itself</param>
        /// <returns>a string which encodes both the owner data type and the owned id</returns>
        public static string By<T>(string id)
        {
            // Example: By<Foo>("42") gives "Melviren.X.Foo:42" for a type Foo in namespace
            // Melviren.X. Generic owners give the CLR type name, for example with a backtick and
            // arity.
            return string.Format("{0}:{1}", typeof(T).ToString(), id);
        }
    }
}
