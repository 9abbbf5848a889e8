/*
 * Keeps a map from name to metadata for workspace types marked with RegisterWorkspaceAttribute,
 * and creates workspace instances by name through the Workspace factory. Keys are lower-cased
 * names, so registration and CreateWorkspace ignore case. BeginLoading starts tracking newly
 * registered keys, Commit keeps them and Cancel removes them. Commit and Cancel need BeginLoading
 * to run first, because the tracking list is created there.
 */
using System;
using System.Collections.Generic;
using Melmedex.UI.Attributes;
using Melmedex.UI.Toolkit;
using Melmedex.UI.Toolkit.Base;
using Melmedex.UI.Views;

namespace Melmedex.UI.Workspaces
{
  internal class WorkspaceMetaData
  {
    private string _workspaceName;
    private Type _workspaceClass;

    internal WorkspaceMetaData(Type type)
    {
      _workspaceClass = type;
      LoadData();
    }

    internal string Name
    {
      get
      {
        return _workspaceName;
      }
    }

    internal Type WorkspaceClass
    {
      get
      {
        return _workspaceClass;
      }
    }

    /// <summary>
    /// Takes the first RegisterWorkspaceAttribute on the type; a type without one makes the [0]
    /// index throw, and RegisterAllFromAssembly avoids this by checking IsDefined first.
    /// </summary>
    private void LoadData()
    {
      RegisterWorkspaceAttribute attribute = (RegisterWorkspaceAttribute)_workspaceClass.GetCustomAttributes(typeof(RegisterWorkspaceAttribute), false)[0];
      _workspaceName = attribute.Name;
    }
  }

  internal class WorkspaceRegistry : Melmedex.UI.Interfaces.IRegistryLoadTransaction, IEnumerable<WorkspaceMetaData>
  {
    private Dictionary<string, WorkspaceMetaData> _registeredWorkspaces = new Dictionary<string, WorkspaceMetaData>();
    private List<string> _uncommittedWorkspaces;

    /// <summary>
    /// Returns a new array on each call, so changing the array does not change the registry.
    /// </summary>
    internal WorkspaceMetaData[] RegisteredWorkspaces
    {
      get
      {
        WorkspaceMetaData[] registeredWorkspaces = new WorkspaceMetaData[_registeredWorkspaces.Count];
        _registeredWorkspaces.Values.CopyTo(registeredWorkspaces, 0);
        return registeredWorkspaces;
      }
    }

    internal void Add(WorkspaceRegistry other)
    {
      foreach (WorkspaceMetaData workspaceMetadata in other)
      {
        // Entries merged from another registry are keyed by the lower-cased Name, as in
        // RegisterWorkspace, so CreateWorkspace finds them.
        _registeredWorkspaces[workspaceMetadata.Name.ToLowerInvariant()] = workspaceMetadata;

        if (_uncommittedWorkspaces != null)
        {
          _uncommittedWorkspaces.Add(workspaceMetadata.Name.ToLowerInvariant());
        }
      }
    }

    /// <summary>
    /// Uses the name exactly as given as the key; because keys are stored lower-cased, a mixed-case
    /// name raises KeyNotFoundException.
    /// </summary>
    internal WorkspaceMetaData GetWorkspace(string workspaceName)
    {
      return _registeredWorkspaces[workspaceName];
    }

    internal void RegisterAllFromAssembly(System.Reflection.Assembly assembly)
    {
      Type registerWorkspaceAttrType = typeof(RegisterWorkspaceAttribute);
      Type[] allTypes = ExportedTypeCache.GetTypes(assembly);
      foreach (Type type in allTypes)
      {
        if (type.IsDefined(registerWorkspaceAttrType, false))
        {
          RegisterWorkspace(type);
        }
      }
    }

    internal void RegisterWorkspace(Type type)
    {
      WorkspaceMetaData metadata = new WorkspaceMetaData(type);
      // A second type with the same name, in any case, replaces the first.
      _registeredWorkspaces[metadata.Name.ToLowerInvariant()] = metadata;

      if (_uncommittedWorkspaces != null)
      {
        _uncommittedWorkspaces.Add(metadata.Name.ToLowerInvariant());
      }
    }

    public System.Collections.IEnumerator GetEnumerator()
    {
      return _registeredWorkspaces.Values.GetEnumerator();
    }

    System.Collections.Generic.IEnumerator<WorkspaceMetaData> IEnumerable<WorkspaceMetaData>.GetEnumerator()
    {
      return _registeredWorkspaces.Values.GetEnumerator();
    }

    public Workspace CreateWorkspace(string workspaceName, object[] args)
    {
      WorkspaceMetaData metaData = _registeredWorkspaces[workspaceName.ToLowerInvariant()];
      // On every call, registers the type with the factory under the attribute's original-case
      // name, then creates the instance with args.
      Melmedex.Utilities.Factory<Workspace>.RegisterType(metaData.WorkspaceClass, metaData.Name);

      return Melmedex.Utilities.Factory<Workspace>.CreateInstance(metaData.Name, args);
    }

    public void BeginLoading()
    {
      _uncommittedWorkspaces = new List<string>();
    }

    public void Commit()
    {
      _uncommittedWorkspaces.Clear();
    }

    public void Cancel()
    {
      // Removes every key registered since BeginLoading, including keys that replaced an earlier
      // entry, so that earlier entry is gone as well.
      foreach (string workspaceName in _uncommittedWorkspaces)
      {
        _registeredWorkspaces.Remove(workspaceName);
      }

      _uncommittedWorkspaces.Clear();
    }
  }
}
