/*
 * Runs a delegate on a newly created single-threaded-apartment thread and exposes its completion
 * as a Task, for COM or Windows UI code that needs STA. Every overload builds one dedicated thread
 * per call. It completes a TaskCompletionSource with the delegate's result, or null for the Action
 * forms, and routes any thrown exception into the task instead of the thread. The threads are
 * foreground threads, so a running delegate keeps the process alive.
 */
using System;
using System.Threading;
using System.Threading.Tasks;

namespace WelraTec.Tools
{
   public class TaskUtil
    {
        public static Task StartSTATask(Action action) {
            var tcs = new TaskCompletionSource<Object>();
            var thread = new Thread(() => {
                try
                {
                    action();
                    tcs.SetResult(null);
                }
                catch (Exception e)
                {
                    tcs.SetException(e);
                }
            });
            // Apartment state can only be set before Start.
            thread.SetApartmentState(ApartmentState.STA);
            thread.Start();

            return tcs.Task;
        }

        public static Task StartSTATask(Action<Object> action,object state)
        {
            var tcs = new TaskCompletionSource<Object>();
            var thread = new Thread(() => {
                try
                {
                    // state is passed through untouched, so the caller can hand data to the
                    // delegate without a closure.
                    action(state);
                    tcs.SetResult(null);
                }
                catch (Exception e)
                {
                    tcs.SetException(e);
                }
            });
            thread.SetApartmentState(ApartmentState.STA);
            thread.Start();

            return tcs.Task;
        }

        public static Task<T> StartSTATask<T>(Func<T> func)
        {
            var tcs = new TaskCompletionSource<T>();
            var thread = new Thread(() => {
                try
                {
                    T result= func();
                    // Continuations of a TaskCompletionSource may run synchronously here, so
                    // awaiting code can resume on this STA thread.
                    tcs.SetResult(result);
                }
                catch (Exception e)
                {
                    tcs.SetException(e);
                }
            });
            thread.SetApartmentState(ApartmentState.STA);
            thread.Start();

            return tcs.Task;
        }

        public static Task<T> StartSTATask<T>(Func<Object,T> func,object state)
        {
            var tcs = new TaskCompletionSource<T>();
            var thread = new Thread(() => {
                try
                {
                    T result = func(state);
                    tcs.SetResult(result);
                }
                catch (Exception e)
                {
                    tcs.SetException(e);
                }
            });
            thread.SetApartmentState(ApartmentState.STA);
            thread.Start();

            return tcs.Task;
        }


    }
}
