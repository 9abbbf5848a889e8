namespace Melmedex.UI.Toolkit
{
    /// <summary>
    /// A backend object that carries the toolkit object wrapping it.
    /// </summary>
    public interface ITag
    {
        object Tag { get; set; }
    }
}
