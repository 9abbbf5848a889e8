/*
 * Builds one CompositeTreeModel for a named mapping from every registry entry whose MappingName
 * equals that name or is Default, and disposes that composite when the mapping is disposed.
 */
using System;

namespace Melmedex.UI.Views
{
    internal class TreeModelMapping : System.IDisposable
    {
        private CompositeTreeModel _model;
        internal string Name;

        internal TreeModelMapping(string mappingName, TreeModelRegistry registry)
        {
            Name = mappingName;
            _model = new CompositeTreeModel();
            foreach (TreeModelMetaData metaData in registry)
            {
                if (metaData.MappingName == mappingName || metaData.MappingName == "Default")
                {
                    try
                    {
                        // Data-reference metadata is built from its root and visible types; any
                        // other entry is created from its ModelClass through a public
                        // parameterless constructor.
                        if (metaData is DataReferenceTreeModelMetaData)
                        {
                            DataReferenceTreeModelMetaData m = metaData as DataReferenceTreeModelMetaData;
                            _model.Add(new DataReferenceTreeModel(m.RootTypes, m.VisibleTypes));
                        }
                        else
                        {
                            _model.Add(Activator.CreateInstance(metaData.ModelClass) as TreeModel);
                        }
                    }
                    catch (Exception e)
                    {
                        // Failures are reported and the loop continues, so one entry that cannot
                        // be built does not keep the others out of the composite.
                        Melmedex.UI.UIManager.Instance.SignalUnexpectedException(e);
                    }
                }
            }
        }

        internal TreeModel Model
        {
            get { return _model; }
        }

        public void Dispose()
        {
            Clear();
        }

        private void Clear()
        {
            // Nulling the field makes a second Dispose a no-op, and Model returns null afterwards.
            if (_model != null)
            {
                _model.Dispose();
                _model = null;
            }
        }
    }
}
