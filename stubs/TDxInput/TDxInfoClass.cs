// Stands in for the 3D mouse driver's information object (TDxInput): the revision it reports is
// this stand-in's own assembly version.
namespace TDxInput
{
    public class TDxInfoClass
    {
        public string RevisionNumber()
        {
            return typeof(TDxInfoClass).Assembly.GetName().Version.ToString();
        }
    }
}
