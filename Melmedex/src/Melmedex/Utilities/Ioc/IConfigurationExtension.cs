using Autofac;
using Autofac.Builder;
using Autofac.Core;

namespace Melmedex.Utilities.Ioc {
  /// <summary>
  /// Interface for configuration bundling across compile/module/plugin boundaries.
  /// 
  /// This implementation depends upon assembly scanning to identify these extensions automatically
  /// so as to support a sort of pseudo-linker, automatically linking implementations into server
  /// lookup tables.
  /// </summary>
  public interface IConfigurationExtension {
    /// <summary>
    /// Called by a container builder before it is built -- most likely to register other ICC's
    /// to form either a hierarchy or graph of composition.
    /// </summary>
    /// <param name="builder">container builder for registration</param>
    void Load(ContainerBuilder builder);
  }
}
