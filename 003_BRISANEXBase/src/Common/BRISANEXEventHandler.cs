/*
 * Keeps a dictionary from event ID strings to lists of subscriptions, each pairing a component
 * with a handler delegate and a flag. RegisterSubscriber adds a pair once per event ID,
 * UnregisterSubscriber removes it, and DispatchEvents looks up the list for the event's type and
 * calls each handler in registration order. A subscriber that set the flag is skipped when the
 * sender is a visual app module whose caller module is that subscriber. A handler only receives
 * events dispatched after its registration.
 */
using System;
using System.Collections.Generic;
using System.Linq;


using BRISANEX.Base.Common;

using telnorix.Application;
using telnorix.Application.Events;
using telnorix.Application.Interfaces;
using System.ComponentModel;

namespace BRISANEX.Base.Common
{
    public class BRISANEXEventHandler : Singleton<BRISANEXEventHandler>
    {
        /// <summary>
        /// One registration entry; its setters are private, so it cannot change after construction.
        /// </summary>
        private class EventSubscription
        {
            public bool ReceiveNotificationsFromChilds { get; private set; }
            public IComponent Module { get; private set; }
            public GenericEventHandler EventHandler { get; private set; }

            public EventSubscription(IComponent module, GenericEventHandler handler)
            {
                Module = module;
                EventHandler = handler;
                ReceiveNotificationsFromChilds = false;
            }

            /// <summary>
            /// Chains to the two-argument constructor, which sets the flag to false, then
            /// overwrites it with the given value.
            /// </summary>
            public EventSubscription(IComponent module, GenericEventHandler handler, bool receiveNotificationsFromChilds)
                : this(module, handler)
            {
                ReceiveNotificationsFromChilds = receiveNotificationsFromChilds;
            }
        }

        #region Static properties
        /// <summary>
        /// Static access point that returns the instance exposed by the base class Context
        /// property.
        /// </summary>
        public static BRISANEXEventHandler Dispatcher
        {
            get
            {
                return BRISANEXEventHandler.Context;
            }
        }
        #endregion


        #region Constructor
        public BRISANEXEventHandler() : base()
        {
            m_eventSubscribers = new Dictionary<string, List<EventSubscription>>();
        }	
        #endregion


        #region Register and Unregister subscribers
        /// <summary>
        /// The list for an event ID is created on first use. A repeat call with the same module and
        /// handler is ignored, so the flag of the first call stays: registering (A, h, false) then
        /// (A, h, true) leaves the flag false. Modules are compared by reference, and handlers by
        /// delegate equality, so the same method on the same target matches.
        /// </summary>
        public void RegisterSubscriber(string eventID, IComponent module, GenericEventHandler eventHandler, bool receiveNotificationsFromChilds = false)
        {
            List<EventSubscription> subscriptions;

            if (!m_eventSubscribers.ContainsKey(eventID))
            {
                m_eventSubscribers.Add(eventID, new List<EventSubscription>());
            }

            subscriptions = m_eventSubscribers[eventID];

            if (subscriptions.Find(delegate(EventSubscription s) { return (s.Module == module) && (s.EventHandler == eventHandler); }) == null)
            {
                subscriptions.Add(new EventSubscription(module, eventHandler, receiveNotificationsFromChilds));
            }
        }



        /// <summary>
        /// Removes only the first matching entry; RegisterSubscriber keeps pairs unique, so at most
        /// one exists. An unknown event ID yields an empty list and nothing is removed.
        /// </summary>
        public void UnregisterSubscriber(string eventID, IComponent module, GenericEventHandler eventHandler)
        {
            List<EventSubscription> subscriptions;
            EventSubscription subscription;

            if (!m_eventSubscribers.ContainsKey(eventID))
            {
                m_eventSubscribers.Add(eventID, new List<EventSubscription>());
            }
            
            subscriptions = m_eventSubscribers[eventID];

            if (subscriptions == null)
            {
                subscriptions = new List<EventSubscription>();
            }

            subscription = subscriptions.Find(delegate(EventSubscription s) { return (s.Module == module) && (s.EventHandler == eventHandler); });

            if (subscription != null)
            {
                subscriptions.Remove(subscription);
            }
        }
        #endregion


        #region Dispatch events
        public void DispatchEvents(object sender, GenericEventArgs e)
        {
            List<EventSubscription> subscriptions;
            bool _dispatchEvent;

            if (m_eventSubscribers.ContainsKey(e.EventType))
            {

                // Copies the list so handlers that register or unregister during dispatch neither
                // change this loop nor cause a collection-modified exception.
                subscriptions = m_eventSubscribers[e.EventType].ToList();

                if (subscriptions != null)
                {
                    for (int _i = 0; _i < subscriptions.Count; _i++)
                    {
                        EventSubscription _subscription = subscriptions[_i];
                        _dispatchEvent = true;

                        // Avoid receiving notifications from childs to avoid loops
                        if (_subscription.ReceiveNotificationsFromChilds)
                        {
                            // Example: module M registers with the flag set, then a visual module
                            // opened by M (CallerModule is M) dispatches the same event; M is
                            // skipped while every other subscriber still receives it.
                            if (sender is IAppModuleVisual)
                            {
                                IAppModuleVisual _visualAppModule = (IAppModuleVisual)sender;
                                if (_visualAppModule.CallerModule == _subscription.Module)
                                {
                                    _dispatchEvent = false;
                                }
                            }
                        }
                        if (_dispatchEvent)
                        {
                            this.OnDispatchEvent(_subscription.EventHandler, sender, e);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Null handlers are skipped without error; any exception thrown by a handler propagates
        /// out of DispatchEvents and stops the remaining handlers.
        /// </summary>
        private void OnDispatchEvent(GenericEventHandler eventHandler, object sender, GenericEventArgs e)
        {
            if (eventHandler != null)
            {
                eventHandler(sender, e);
            }
        }
        #endregion

        ///////////////////////////////////////////////////
        //    PRIVATE ATTRIBUTES                         //
        ///////////////////////////////////////////////////

        #region Private attributes declaration
        private Dictionary<string, List<EventSubscription>> m_eventSubscribers;
        #endregion
    }
}
