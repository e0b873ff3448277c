// Stand-in for MvvmCross 5's Messenger plug-in: the members this project calls.
using System;
using System.Collections.Generic;
using System.Linq;
using MvvmCross.Platform;
using MvvmCross.Platform.Plugins;

namespace MvvmCross.Plugins.Messenger
{
    /// <summary>A message published on the messenger, with the object that sent it.</summary>
    public abstract class MvxMessage
    {
        protected MvxMessage(object sender)
        {
            Sender = sender;
        }

        public object Sender { get; private set; }
    }

    /// <summary>Delivers each published message to the subscribers of its type.</summary>
    public interface IMvxMessenger
    {
        void Subscribe<TMessage>(Action<TMessage> deliveryAction) where TMessage : MvxMessage;

        void Publish<TMessage>(TMessage message) where TMessage : MvxMessage;
    }

    /// <summary>Registers the messenger in the container, once.</summary>
    public class PluginLoader : IMvxPluginLoader
    {
        public void EnsureLoaded()
        {
            IMvxMessenger messenger;
            if (!Mvx.TryResolve(out messenger))
            {
                Mvx.RegisterSingleton<IMvxMessenger>(new Messenger());
            }
        }

        /// <summary>Calls subscribers on the publishing thread, in subscription order.</summary>
        private class Messenger : IMvxMessenger
        {
            private readonly List<Delegate> _subscribers = new List<Delegate>();

            public void Subscribe<TMessage>(Action<TMessage> deliveryAction) where TMessage : MvxMessage
            {
                _subscribers.Add(deliveryAction);
            }

            public void Publish<TMessage>(TMessage message) where TMessage : MvxMessage
            {
                foreach (var subscriber in _subscribers.OfType<Action<TMessage>>().ToArray())
                {
                    subscriber(message);
                }
            }
        }
    }
}
