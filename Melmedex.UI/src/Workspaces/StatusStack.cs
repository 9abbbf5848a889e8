/*
 * Holds a stack of status records (text, image and per-view cursors) in insertion order, with a
 * "Default" record at the bottom that the stack itself creates. A record whose own value is unset
 * falls back to the record below it, found through PriorStatus by ID, so the top record shows the
 * nearest value set anywhere beneath it. SetStatusRecord adds or updates records, dropping a
 * non-stackable top record before pushing a new one, and ClearStatus removes them.
 */
using System;
using System.Collections.Generic;
using Melmedex.Core.Locale;
using Melmedex.Utilities.Collections;
using Melmedex.UI.Toolkit;

namespace Melmedex.UI.Workspaces
{
  /// <summary>
  /// A null text or image means the value is inherited from the prior record; cursors are keyed by
  /// view name, and "Global" is the catch-all key.
  /// </summary>
  public class StatusRecord
  {
    string _id;
    string _statusText;
    Image _statusIcon;
    Dictionary<string, Cursor> _cursors = new Dictionary<string, Cursor>();
    string _stateID;
    StatusStack _manager;
    bool _isStackable = true;

    public StatusRecord(string ID)
    {
      _id = ID;
    }

    /// <summary>
    /// Sets the text to empty rather than null and the image to "ready", so neither is inherited
    /// any more; all cursor entries are dropped and are inherited again.
    /// </summary>
    public void Clear()
    {
      _statusText = string.Empty;
      _statusIcon = UIManager.Instance.ImageLibrary["ready"];
      _cursors.Clear();
    }

    internal void SetManager(StatusStack manager)
    {
      _manager = manager;
    }

    public string ID
    {
      get
      {
        return _id;
      }
    }

    public string StatusText
    {
      get
      {
        if (_statusText == null && _manager != null)
        {
          StatusRecord prior = _manager.PriorStatus(this);
          if (prior != null)
          {
            return prior.StatusText;
          }

        }

        return _statusText;
      }
      set
      {
        _statusText = value;
      }
    }

    public Image StatusImage
    {
      get
      {
        if (_statusIcon == null && _manager != null)
        {
          StatusRecord prior = _manager.PriorStatus(this);
          if (prior != null)
          {
            return prior.StatusImage;
          }

        }

        return _statusIcon;
      }
      set
      {
        _statusIcon = value;
      }
    }

    /// <summary>
    /// Looks in this record and then recursively in prior records for the view. Only at the bottom
    /// of that chain, or when there is no manager, does it use this record's own "Global" entry;
    /// the Default record built by StatusStack sets one through GlobalCursor.
    /// </summary>
    public Cursor GetCursor(string view)
    {
      if (_cursors.ContainsKey(view))
      {
        return _cursors[view];
      }

      if (_manager != null)
      {
        StatusRecord prior = _manager.PriorStatus(this);

        if (prior != null)
        {
          return prior.GetCursor(view);
        }
      }

      return _cursors["Global"];
    }

    public void SetCursor(string view, Cursor cursor)
    {
      // A null or empty view name sets the global cursor.
      if (String.IsNullOrEmpty(view))
      {
        view = "Global";
      }

      _cursors[view] = cursor;
    }

    /// <summary>
    /// Returns a new dictionary, so changing it does not change the record; for each view name,
    /// this record's own cursor wins over any cursor from prior records.
    /// </summary>
    public IEnumerable<KeyValuePair<string, Cursor>> Cursors
    {
      get
      {
        Dictionary<string, Cursor> allCursors = new Dictionary<string, Cursor>(_cursors);

        if (_manager != null)
        {
          StatusRecord prior = _manager.PriorStatus(this);

          if (prior != null)
          {
            foreach (KeyValuePair<string, Cursor> curCursor in prior.Cursors)
            {
              if (!allCursors.ContainsKey(curCursor.Key))
              {
                allCursors.Add(curCursor.Key, curCursor.Value);
              }
            }
          }
        }

        return allCursors;
      }
    }

    public Cursor GlobalCursor
    {
      get
      {
        if (_cursors.ContainsKey("Global"))
        {
          return _cursors["Global"];
        }

        if (_manager != null)
        {
          StatusRecord prior = _manager.PriorStatus(this);

          if (prior != null)
          {
            return prior.GlobalCursor;
          }
        }

        return Melmedex.UI.Toolkit.Cursors.Default;
      }
      set
      {
        _cursors["Global"] = value;
      }
    }

    public string StateID
    {
      get
      {
        return _stateID;
      }
      set
      {
        _stateID = value;
      }
    }

    public bool IsStackable
    {
      get
      {
        return _isStackable;
      }

      set
      {
        _isStackable = value;
      }
    }
  }

  internal class StatusStack
  {
    OrderedDictionary<string, StatusRecord> _statusRecords = new OrderedDictionary<string, StatusRecord>();

    public StatusStack()
    {
      StatusRecord statusRecord = new StatusRecord("Default");
      statusRecord.StatusText = Message.Format("Ready");
      statusRecord.StatusImage = UIManager.Instance.ImageLibrary["ready"];
      statusRecord.GlobalCursor = Cursors.Default;
      statusRecord.SetManager(this);
      _statusRecords.Add("Default", statusRecord);
    }

    public StatusRecord DefaultStatus
    {
      get
      {
        return _statusRecords["Default"];
      }
    }

    public StatusRecord CurrentStatus
    {
      get
      {
        // The top of the stack is the record added most recently, or Default when no other record
        // is present.
        return _statusRecords[_statusRecords.Count - 1];
      }
    }

    public StatusRecord SetStatusRecord(string ID, string message, Image image, bool isStackable)
    {
      StatusRecord statusRecord;
      // An existing ID is updated in place and keeps its position; for example, with Default, A
      // and B stacked, setting A changes A but B stays current.
      if (!_statusRecords.TryGetValue(ID, out statusRecord))
      {
        if (ID == "Default")
        {
          throw new ArgumentException("Default status can only be created by framework!");
        }

        // A non-stackable top record is replaced rather than covered: with Default and then A
        // marked not stackable, adding B leaves Default and then B.
        if (!CurrentStatus.IsStackable)
        {
          _statusRecords.RemoveAt(_statusRecords.Count - 1);
        }

        statusRecord = new StatusRecord(ID);
        statusRecord.SetManager(this);
        _statusRecords.Add(ID, statusRecord);
      }

      statusRecord.StatusText = message;
      statusRecord.StatusImage = image;
      statusRecord.IsStackable = isStackable;
      return statusRecord;
    }

    /// <summary>
    /// Copies into the existing record with the same ID, so that record keeps its position and
    /// manager. The values are read through the getters, so any text, image or cursors the passed
    /// record inherits from its own prior record are copied as its own.
    /// </summary>
    public StatusRecord SetStatusRecord(StatusRecord record)
    {
      StatusRecord statusRecord = null;
      if (_statusRecords.TryGetValue(record.ID, out statusRecord))
      {
        if (ReferenceEquals(statusRecord, record))
        {
          return statusRecord;
        }

        // Clearing first ensures that cursor views absent from the passed record do not survive.
        statusRecord.Clear();
        statusRecord.StatusText = record.StatusText;
        statusRecord.StatusImage = record.StatusImage;
        statusRecord.IsStackable = record.IsStackable;

        statusRecord.GlobalCursor = record.GlobalCursor;

        foreach (KeyValuePair<string, Cursor> cursorEntry in record.Cursors)
        {
          statusRecord.SetCursor(cursorEntry.Key, cursorEntry.Value);
        }

        return statusRecord;
      }
      else
      {
        if (record.ID == "Default")
        {
          throw new ArgumentException("Default status can not be modified!");
        }

        if (!CurrentStatus.IsStackable)
        {
          _statusRecords.RemoveAt(_statusRecords.Count - 1);
        }

        // A new record is appended as it is, and from now on its fallbacks resolve against this
        // stack.
        record.SetManager(this);
        _statusRecords.Add(record.ID, record);
        return record;
      }
    }

    public void ClearStatus(string ID)
    {
      if (ID == "Default")
      {
        throw new ArgumentException("Default status cannot be removed!");
      }

      // An unknown ID is ignored; removing a middle record makes the records above it fall back to
      // the one below it.
      if (_statusRecords.ContainsKey(ID))
      {
        _statusRecords.Remove(ID);
      }
    }

    internal StatusRecord PriorStatus(StatusRecord record)
    {
      // Looks up by ID, so a different instance with a stacked ID finds that entry's predecessor;
      // index 0 (Default) or -1 (not stacked) returns null.
      int index = _statusRecords.IndexOfKey(record.ID);
      if (index > 0)
      {
        return _statusRecords[--index];
      }

      return null;
    }
  }
}
