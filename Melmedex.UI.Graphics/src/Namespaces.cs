// Namespaces that files of this assembly import without using a type from them.
namespace LormeLix {}
namespace Melmedex.ComponentSystem.Interop {}
namespace Melmedex.TabularData.Interop {}
namespace Melmedex.Units {}
namespace Melviren.Windows {}
namespace Melviren.Graphics {}
