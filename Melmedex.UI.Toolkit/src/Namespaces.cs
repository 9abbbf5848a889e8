// Namespaces that files of this assembly import without using a type from them.
namespace Melmedex.UI.Toolkit.Base.Controls {}
namespace Melmedex.UI.Toolkit.Collections {}
namespace Melmedex.UI.Toolkit.Base.Interfaces {}
namespace Melmedex.UI.Toolkit.Input {}
namespace Melmedex.UI.Toolkit.Drawing.Imaging {}
namespace Melmedex.UI.Toolkit.Resources {}
namespace Melmedex.UI.Toolkit.Serialization.SerializableObjects {}
namespace Melmedex.UI.Toolkit.Interfaces.Automation {}
namespace Melmedex.UI.Toolkit.Automation {}
namespace Melmedex.UI.Toolkit.Events {}
namespace Melmedex.UI.Toolkit.Diagrams {}
namespace Melmedex.UI.Toolkit.MathUtilities {}
namespace Melmedex.Mathematics {}
namespace Melmedex.Utilities.Compatibility {}
