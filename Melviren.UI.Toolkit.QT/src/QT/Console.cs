/*
 * Provides a Console whose constructor and WriteLine have empty bodies, discarding input.
 */
namespace Melmedex.UI.Toolkit.QT
{
    public class Console
    {
	    public Console()
        {
        }

        public static void WriteLine(string input)
        {
        }
    }
}
