// Namespaces that files of this assembly import without using a type from them.
namespace Melmedex.UI.Toolkit.Base.WebBrowser {}
namespace Melmedex.UI.Toolkit.Interfaces.Layout {}
namespace Melmedex.UI.Toolkit.Collections {}
