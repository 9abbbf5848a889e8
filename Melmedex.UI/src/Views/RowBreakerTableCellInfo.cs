namespace Melmedex.UI.Views
{
    public class RowBreakerTableCellInfo : TableCellInfo
    {
        private static RowBreakerTableCellInfo _instance = new RowBreakerTableCellInfo();
        /// <summary>
        /// A single shared instance used for all row breakers.
        /// </summary>
        public static RowBreakerTableCellInfo Instance
        {
            get { return _instance; }
        }

        /// <summary>
        /// Breaker cells are read-only and hold the value false.
        /// </summary>
        public RowBreakerTableCellInfo() : base(false, true)
        {
        }
    }
}
