/*
 * Named message channel whose implementation is loaded at runtime from a separate assembly next to
 * this one. The constructor creates that implementation, stores the wrapper in its Tag and
 * registers a Callback, so incoming messages arrive as Message events. Send passes outgoing text
 * straight through. Dispose releases the implementation and leaves InternalObject null.
 */
using System;
using System.IO;
using System.Reflection;
using Melmedex.UI.Toolkit.Interfaces.WebBrowser;

namespace Melmedex.UI.Toolkit.WebBrowser
{
  public class WebSocket : IDisposable
  {
    public event MessageEventDelegate Message;

    public WebSocket(string name)
    {
      _socket = newWebSocket();

      _socket.Tag = this;
      _socket.SetCallbackObject(new Callback(this));
      _socket.Name = name;
    }

    public string Name
    {
      get { return _socket.Name; }
    }

    public void Send(string message)
    {
      _socket.Send(message);
    }

    protected virtual void OnMessage(MessageEventArgs args)
    {
      if(Message != null)
        Message(this, args);
    }

    public void Dispose()
    {
      // The null check makes a second Dispose do nothing.
      if(_socket != null)
      {
        _socket.Dispose();
        _socket = null;
      }
    }

    internal Melmedex.UI.Toolkit.Interfaces.WebBrowser.IWebSocket InternalObject
    {
      get { return _socket; }
    }

    /// <summary>
    /// Loads the assembly from the folder of the executing assembly and takes the first type with
    /// the expected name and namespace; that type needs a public parameterless constructor. An
    /// InvalidOperationException is thrown when no such type exists.
    /// </summary>
    IWebSocket newWebSocket()
    {
      var exeFolder = Path.GetDirectoryName( Assembly.GetExecutingAssembly().Location );
      var dllFileName = Path.Combine( exeFolder, "Melviren.UI.Toolkit.QT.dll" );
      var assembly = Assembly.LoadFile( dllFileName );
      var types = assembly.GetTypes();
      Type theType = null;
      foreach( var type in types )
      {
        if( type.Name.Equals( "WebSocket" ) && type.Namespace.Equals( "Melmedex.UI.Toolkit.QT.WebBrowser") )
        {
          theType = type;
          break;
        }
      }

      if( theType != null )
        return Activator.CreateInstance( theType ) as IWebSocket;
      
      throw new InvalidOperationException( "Failed to instantiate WebBrowser.WebSocket" );
    }

    private IWebSocket _socket;
    #region Private Members
    private class Callback : IWebSocketCallback
    {
      WebSocket _callback;

      internal Callback( WebSocket callback )
      {
        _callback = callback;
      }

      /// <summary>
      /// Forwards each engine message to the owning socket's OnMessage, which raises Message.
      /// </summary>
      public void OnMessage(MessageEventArgs args)
      {
        _callback.OnMessage( args );
      }
    }
    #endregion
  }
}
