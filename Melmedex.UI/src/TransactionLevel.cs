/*
 * Tracks how deeply the UI is nested in transactions, using counters guarded by one lock. Every
 * level adds to a total, and background locks are also counted separately, so foreground levels
 * are the total minus the background count. Background locks can also list operation classes that
 * stay usable while they are held. GetTransactionLevelState combines these counters into flags for
 * an entity. Start and End calls must be paired with the same class so the counters and the class
 * list stay in step. Calls out to UIManager and the event manager happen after the lock is
 * released.
 */
using System.Collections.Generic;
using System.Linq;

namespace Melmedex.UI
{
    class TransactionLevel
    {
        private int _totalLevels;
        private int _backgroundLocks;
        private object _syncLock = new object();
        private UIManager _uiManager;

        /// <summary>
        /// Duplicates are allowed, so two nested locks with the same class keep it enabled until
        /// both have ended.
        /// </summary>
        private List<OpClass> _enabledOpClasses = new List<OpClass>();

        public TransactionLevel(UIManager uiManager)
        {
            _uiManager = uiManager;
        }

        internal TransactionLevelState GetTransactionLevelState(GuiEntity entity)
        {
            TransactionLevelState state = TransactionLevelState.NotLocked;

            // For example, two background locks plus one foreground level give a total of 3 and a
            // background count of 2. The state is then only InTransactionLevel, because the
            // entity-enabling check below applies only when every level is a background lock.
            lock (_syncLock)
            {
                if (_totalLevels >= 1)
                {
                    state |= TransactionLevelState.InTransactionLevel;

                    // If total transaction levelz == background locks, then we are in a background 
                    // transaction level (non-blocking/NTL transaction level). Users are allowed 
                    // to interact with UI elements that are allowed by the entity METADATA else they are 
                    // not allowed.
                    if (_backgroundLocks == _totalLevels)
                    {
                        state |= TransactionLevelState.NonTransactionLocked;

                        if (entity != null && entity.MetaData != null && entity.MetaData.OpClass != OpClass.None)
                        {
                            // The entity counts as enabled if its class is in the list or shares
                            // any flag bit with a listed class.
                            if (_enabledOpClasses.Contains(entity.MetaData.OpClass) || _enabledOpClasses.Any(c => (c & entity.MetaData.OpClass) != OpClass.None))
                            { 
                                state |= TransactionLevelState.EntityEnabled;
                            }
                        }
                    }
                }
            }

            return state;
        }

        internal void StartBackgroundLock(OpClass enabledOpClass)
        {
            lock (_syncLock)
            {
                _totalLevels++;
                _backgroundLocks++;

                if (enabledOpClass != OpClass.None)
                {
                    _enabledOpClasses.Add(enabledOpClass);
                }
            }

            // Don't blow away the current machine state, add to it...
            if (enabledOpClass != OpClass.None)
            {
                // Adds the class to the existing operation state rather than replacing it.
                _uiManager.SetGuiOperationState(enabledOpClass, true, true, false, null, null);
            }
        }

        internal void EndBackgroundLock(OpClass enabledOpClass)
        {
            lock (_syncLock)
            {
                _backgroundLocks--;
                _totalLevels--;

                if (enabledOpClass != OpClass.None)
                {
                    // Removes only one occurrence, matching the single Add made by the paired
                    // StartBackgroundLock.
                    _enabledOpClasses.Remove(enabledOpClass);
                }
            }

            // Don't blow away the current machine state, remove any machine state we may have added
            if (enabledOpClass != OpClass.None)
            {
                _uiManager.ClearGuiOperationState(enabledOpClass);

                if (_uiManager.EventManager != null)
                {
                    _uiManager.EventManager.PublishAndWait(new GuiOperationStateLockChangeEvent(enabledOpClass));
                }

                Views.ViewHelper.RefreshView("WebUIView");
            }
        }

        /// <summary>
        /// Drops every background level at once and leaves foreground levels in the total. The
        /// enabled classes are copied under the lock so the change events are published after it is
        /// released.
        /// </summary>
        internal void ClearBackgroundLock()
        {
            List<OpClass> opClass = new List<OpClass>();

            lock (_syncLock)
            {
                if (_backgroundLocks != 0)
                {
                    _totalLevels -= _backgroundLocks;
                    _backgroundLocks = 0;
                }

                opClass.AddRange(_enabledOpClasses);
                _enabledOpClasses.Clear();
            }

            foreach (OpClass currentOpClass in opClass)
            {
                if (_uiManager.EventManager != null)
                {
                    _uiManager.EventManager.PublishAndWait(new GuiOperationStateLockChangeEvent(currentOpClass));
                }
            }
        }

        internal int TotalLevel
        {
            get
            {
                int totalLevel;

                lock (_syncLock)
                {
                    totalLevel = _totalLevels;
                }

                return totalLevel;
            }
        }

        /// <summary>
        /// The operation name is not used here, but the matching decrease reports it in its end
        /// event.
        /// </summary>
        internal int IncreaseForegroundLevel(string operation)
        {
            int foregroundLevels = 0;

            lock (_syncLock)
            {
                _totalLevels++;
                foregroundLevels = _totalLevels;
            }

            return foregroundLevels;
        }

        internal int DecreaseForegroundLevel(string operation)
        {
            int foregroundLevels = 0;

            lock (_syncLock)
            {
                _totalLevels--;
                foregroundLevels = _totalLevels;
            }

            // Publishes the end event with the level count that remains after the decrement.
            _uiManager.EventManager.PublishAndWait(new GuiTransactionEvent(EventNames.End, operation, foregroundLevels));
            return foregroundLevels;
        }

        internal int ForegroundLevels
        {
            get
            {
                int levels;

                lock (_syncLock)
                {
                    // For example, a total of 3 with 2 background locks gives 1 foreground level.
                    levels = _totalLevels - _backgroundLocks;
                }

                return levels;
            }
        }

        internal int BackgroundLevels
        {
            get
            {
                int bglevel;

                lock (_syncLock)
                {
                    bglevel = _backgroundLocks;
                }

                return bglevel;
            }
        }
    }
}
