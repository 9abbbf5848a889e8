namespace Melmedex.Core.Commands
{
    /// <summary>An output argument: the command sets it, the caller reads it after the run.</summary>
    public class Output
    {
        private object _value;

        public object Get()
        {
            return _value;
        }

        public void Set(object value)
        {
            _value = value;
        }
    }
}
