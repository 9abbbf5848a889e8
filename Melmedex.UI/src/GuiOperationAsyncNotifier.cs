/*
 * Ties an asynchronous command result to follow-up work once it completes. Each notifier takes a
 * non-transaction lock, registers itself as a waiter and hooks the result's completion; on
 * completion it publishes a CommandAsyncResultCompletedEvent through the event manager. A single
 * shared observer, subscribed while waiters are outstanding, receives that event and decrements
 * the waiter count. Depending on the notifier's post-process, it then runs a callback, invokes
 * another operation or just finishes, ending the non-transaction lock in each of those three
 * cases.
 */
using System;
using Melmedex.Core.Events;
using Melmedex.Core.Commands;
using Melmedex.Utilities;
using System.Timers;


namespace Melmedex.UI
{
internal class GuiOperationAsyncNotifier
{
	private GuiOperationContext _context;
	private GuiOperation _srcGuiOp;
	private string _opName;
	private GuiOperationPostProcess _postProcess;
	private GuiOperation.CommandAysncCompletionHandler _callbackAfterComplete;
	private GuiOperationMetaData _guiOpAfterComplete;
	private bool _executePostProcessOnFailure;

	/// <summary>
	/// The waiter is registered before OnCompletion is hooked, so the observer is subscribed by the
	/// time a completion event can be published. The post-process stays at its default value here.
	/// </summary>
	public GuiOperationAsyncNotifier(GuiOperation operation, GuiOperationContext context, CommandAsyncResult commandResult)
	{
		_context = context;
		_srcGuiOp = operation;
		GuiOperationAsyncCompletionObserver.AddWaiter();
		StartNonTransactionOperation();
		commandResult.OnCompletion += new CommandCompletionHandler(commandResult_OnCompletion);
	}
	
	// This constructor does a completion callback.
	public GuiOperationAsyncNotifier(GuiOperation operation, GuiOperationContext context, CommandAsyncResult commandResult, GuiOperation.CommandAysncCompletionHandler callback)
	{
		_context = context;
		_srcGuiOp = operation;
		// A null callback leaves the post-process at its default, so no callback is run on
		// completion.
		if (callback != null)
		{
			_postProcess = GuiOperationPostProcess.Callback;
			_callbackAfterComplete = callback;
		}
		GuiOperationAsyncCompletionObserver.AddWaiter();
		StartNonTransactionOperation();
		commandResult.OnCompletion += new CommandCompletionHandler(commandResult_OnCompletion);
	}
	
	// This constructor does a completion invoke of another GuiOperation
	public GuiOperationAsyncNotifier(GuiOperation operation, GuiOperationContext context, CommandAsyncResult commandResult, GuiOperationMetaData guiOperation)
	{
		_srcGuiOp = operation;
		GuiOperationMetaData metaData = guiOperation;
		if (metaData != null)
		{
			_postProcess = GuiOperationPostProcess.InvokeGuiOperation;
			_guiOpAfterComplete = metaData;
		}
		GuiOperationAsyncCompletionObserver.AddWaiter();
		StartNonTransactionOperation();
		commandResult.OnCompletion += new CommandCompletionHandler(commandResult_OnCompletion);
	}

	void commandResult_OnCompletion(CommandAsyncResult sender, CommandCompletionEventArgs eventArgs)
	{
		// The handler removes itself, so each result is reported once.
		sender.OnCompletion -= new CommandCompletionHandler(commandResult_OnCompletion);
		if (UIManager.Instance.EventManager != null)
		{
			UIManager.Instance.EventManager.Publish(
				new CommandAsyncResultCompletedEvent(sender, this, eventArgs.Reason));
		}
	}

	public GuiOperationContext Context
	{
		get { return _context; }
	}
	
	/// <summary>
	/// Resolved lazily and cached. It uses the currently executing operation's name, else the
	/// registered metadata name for the source operation's type, else "Operation " followed by this
	/// notifier's hash code.
	/// </summary>
	public string OperationName
	{
		get
		{
			if (string.IsNullOrEmpty(_opName))
			{
				_opName = UIManager.Instance.ExecutingOp;
				if (string.IsNullOrEmpty(_opName))
				{
					GuiOperationMetaData metadata = 
							UIManager.Instance.GuiOperationRegistry.GetMetaDataForType(_srcGuiOp.GetType());
					if (metadata != null)
					{
						_opName = metadata.Name;
					}
					else
					{
						_opName = "Operation " + GetHashCode();
					}
				}
			}
			return _opName;
		}
	}

	public GuiOperation Source
	{
		get { return _srcGuiOp; }
	}

	public GuiOperationPostProcess PostProcess
	{
		get { return _postProcess; }
	}

	/// <summary>
	/// This can be NULL. This should be checked by users.
	/// </summary>
	public GuiOperation.CommandAysncCompletionHandler PostCallback
	{
		get	{ return _callbackAfterComplete; }
	}

	public GuiOperationMetaData PostGuiOperation
	{
		get	{ return _guiOpAfterComplete; }
	}

	/// <summary>
	/// When set, the callback or follow-up operation also runs for a completion reason other than
	/// Success. The Finish branch does not check this flag.
	/// </summary>
	public bool ExecutePostProcessOnFailure
	{
		get { return _executePostProcessOnFailure; }
		set { _executePostProcessOnFailure = value; }
	}
	
	private void StartNonTransactionOperation()
	{
		// Paired with EndNonTransactionLock in the observer's Finish, Callback and
		// InvokeGuiOperation branches.
		UIManager.Instance.StartNonTransactionLock(OpClass.None);
	}
}

/// <summary>
/// Carries the notifier, the command result and the completion reason from the completion handler
/// to the observer.
/// </summary>
internal class CommandAsyncResultCompletedEvent : StandardEvent
{
	private GuiOperationAsyncNotifier _waiter;
	private CommandAsyncResult _result;
	private CommandCompletionReason _reason;

	public CommandAsyncResultCompletedEvent(CommandAsyncResult commandResult, GuiOperationAsyncNotifier waiter,
		CommandCompletionReason reasonForCompletion) : 
		base("CommandAsyncCompleted", "GuiTransaction", waiter.OperationName)
	{
		_result = commandResult;
		_waiter = waiter;
		_reason = reasonForCompletion;
	}
	
	internal GuiOperationAsyncNotifier Waiter
	{
		get { return _waiter; }
	}
	
	internal CommandAsyncResult Result
	{
		get { return _result; }
	}
	
	internal CommandCompletionReason Reason
	{
		get { return _reason; }
	}
}

/// <summary>
/// One shared instance with a static count of outstanding notifiers. It is subscribed when a waiter
/// is added and unsubscribed when the count drops back to zero.
/// </summary>
internal class GuiOperationAsyncCompletionObserver : IEventObserver, IEventFilter 
{	
	private static GuiOperationAsyncCompletionObserver _instance = new GuiOperationAsyncCompletionObserver();
	private static int _waiterCount = 0;

	// This will subscribe the observer if it isn't subscribed and the event manager exists.
	internal static void AddWaiter()
	{
		// Locking on the shared instance keeps the count change and the subscription check
		// together across threads.
		lock (_instance)
		{
			_waiterCount++;
			if (UIManager.Instance.EventManager != null)
			{
				if (!UIManager.Instance.EventManager.IsObserverSubscribed(_instance))
				{
					UIManager.Instance.EventManager.Subscribe(_instance, _instance);
				}
			}
		}
	}

	// This will remove the observer from the event manager if there are no further waiters.
	internal static void RemoveWaiter()
	{
		lock (_instance)
		{
			_waiterCount--;
			if (_waiterCount == 0)
			{
				if (UIManager.Instance.EventManager != null)
				{
					UIManager.Instance.EventManager.Unsubscribe(_instance);
				}
			}
		}
	}

	public void Receive(IEvent eventInformation)
	{
		// IsMatch admits only this event type, so the cast here yields a completed event.
		CommandAsyncResultCompletedEvent completedEvent = eventInformation as CommandAsyncResultCompletedEvent;
		RemoveWaiter();
		
		GuiOperationAsyncNotifier waiter = completedEvent.Waiter;
		switch (waiter.PostProcess)
		{
			case GuiOperationPostProcess.Finish:
                    // For Finish, ending the lock is itself queued as a UI operation named after
                    // the operation.
                    UIManager.Instance.InvokeUIOperation(waiter.OperationName + " Completed",
                        delegate()
                        { 
                            UIManager.Instance.EndNonTransactionLock(OpClass.None);
                        }
                        , true);
				break;

			case GuiOperationPostProcess.Callback:
                UIManager.Instance.InvokeUIOperation(waiter.OperationName + " Completed",
                    delegate()
                    {
                        // The callback receives the notifier's stored context and the command
                        // result. In this branch the lock is ended right after the queuing call,
                        // not inside the queued work.
                        if ((completedEvent.Reason == CommandCompletionReason.Success) || waiter.ExecutePostProcessOnFailure)
                        {
                            if (waiter.PostCallback != null)
                            {
                                waiter.PostCallback(waiter.Context, completedEvent.Result);
                            }
                        }
                    }
                    , true);
                UIManager.Instance.EndNonTransactionLock(OpClass.None);

				break;

			case GuiOperationPostProcess.InvokeGuiOperation:
				// The follow-up operation is invoked directly rather than queued, and only then is
				// the lock ended.
				if ((completedEvent.Reason == CommandCompletionReason.Success) || waiter.ExecutePostProcessOnFailure)
				{
					if (waiter.PostGuiOperation != null)
					{
						UIManager.Instance.InvokeOperation(waiter.PostGuiOperation);
					}
				}
                UIManager.Instance.EndNonTransactionLock(OpClass.None);

				break;

			case GuiOperationPostProcess.None:
			default:
				return;
		}
	}

	/// <summary>
	/// Acts as the event filter passed to Subscribe together with the observer itself.
	/// </summary>
	public bool IsMatch(IEvent eventInformation)
	{
		return eventInformation is CommandAsyncResultCompletedEvent;
	}
}
}
