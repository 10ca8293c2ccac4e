/*
 * Keeps a process-wide list of weak references to FrameworkElements and, every 15 seconds while
 * that list has entries, sets each live element's DataContext to null and back on the element's
 * dispatcher so its bindings are evaluated again. Register adds an element and creates and starts
 * the shared DispatcherTimer when the list is empty. Unregister and each tick hand entries to
 * Remove, which stops and drops the timer once nothing is left. The list itself serves as the lock
 * object.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Threading;

namespace Perception.Controls.Generic.Binding
{
    public class BindingHelper
    {
        /// <summary>
        /// Weak references let registered elements be garbage collected; entries whose target is
        /// gone are pruned on the next tick.
        /// </summary>
        private static List<WeakReference<FrameworkElement>> s_clients = new List<WeakReference<FrameworkElement>>();
        private static DispatcherTimer s_timer;

        public static void Register(FrameworkElement element)
        {
            lock (s_clients)
            {
                // A timer exists only while the list has entries, so an empty list means a new one
                // is needed; it ticks on the dispatcher of the thread that calls Register.
                if (s_clients.Count == 0)
                {
                    s_timer = new DispatcherTimer();
                    s_timer.Tick += OnTimerTick;
                }

                s_timer.Interval = TimeSpan.FromSeconds(15);
                s_timer.Start();
            }

            s_clients.Add(new WeakReference<FrameworkElement>(element));
        }

        public static void Unregister(FrameworkElement element)
        {
            // Matching is by reference, and every entry pointing at the element is gathered, so
            // duplicate registrations are all removed together.
            List<WeakReference<FrameworkElement>> removed = new List<WeakReference<FrameworkElement>>();
            lock (s_clients)
            {
                //foreach will break when an entity is deleted from the collection.
                foreach (WeakReference<FrameworkElement> weakRef in s_clients)
                {
                    FrameworkElement target;
                    if (weakRef.TryGetTarget(out target) && target == element)
                    {
                        removed.Add(weakRef);
                    }
                }
            }

            Remove(removed);
        }

        private static void OnTimerTick(object sender, EventArgs e)
        {
            List<WeakReference<FrameworkElement>> allElements;
            List<WeakReference<FrameworkElement>> removedElements = new List<WeakReference<FrameworkElement>>();
            lock (s_clients)
            {
                // Copies the list under the lock so the loop below runs without holding it.
                allElements = new List<WeakReference<FrameworkElement>>(s_clients);
            }

            foreach (WeakReference<FrameworkElement> weakRef in allElements)
            {
                FrameworkElement element;
                if (weakRef.TryGetTarget(out element))
                {
                    // Queued without waiting on the element's own dispatcher, so the reset runs on
                    // the thread that owns the element.
                    element.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        object oldDataContext = element.DataContext;
                        element.DataContext = null;
                        element.DataContext = oldDataContext;
                    }));
                }
                else
                {
                    removedElements.Add(weakRef);
                }
            }

            Remove(removedElements);
        }

        private static void Remove(List<WeakReference<FrameworkElement>> removed)
        {
            lock (s_clients)
            {
                // remove any elements that were removed.
                foreach (var weakRef in removed)
                {
                    s_clients.Remove(weakRef);
                }

                // no need to continue the timer if we have no controls.
                if (s_clients.Count == 0 && s_timer != null)
                {
                    s_timer.Stop();
                    s_timer.Tick -= OnTimerTick;
                    s_timer = null;
                }
            }
        }
    }
}
