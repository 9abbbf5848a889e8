namespace Melmedex.Core.Commands
{
    /// <summary>An output argument: the command sets it, the caller reads it after the run.</summary>
    public class Output<T>
    {
        private T _value;

        public T Get()
        {
            return _value;
        }

        public void Set(T value)
        {
            _value = value;
        }
    }
}
