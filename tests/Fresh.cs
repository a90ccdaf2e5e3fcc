using System;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.ExceptionServices;
using System.Runtime.Loader;
using System.Threading;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace PegSolitaire.Tests
{
    /// <summary>
    /// The app keeps its state in statics, as on the phone, where each start is a new process.
    /// So each test runs in an app loaded anew: the app, the stand-in phone and the tests.
    /// </summary>
    static class Fresh
    {
        /// <summary>
        /// Called first by a test: outside a fresh app it runs the calling test in one and returns
        /// true; inside, it returns false and the test goes on.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool Elsewhere()
        {
            if (AssemblyLoadContext.GetLoadContext(typeof(Fresh).Assembly) != AssemblyLoadContext.Default)
            {
                return false;
            }
            MethodBase test = new StackFrame(1).GetMethod();
            Run(test.DeclaringType, test.Name);
            return true;
        }

        /// <summary>Runs a method of the tests in an app loaded anew, as when the phone starts the app again.</summary>
        public static void Run(Type type, string method, params object[] args)
        {
            Type fresh = new AppContext().LoadFromAssemblyPath(typeof(Fresh).Assembly.Location).GetType(type.FullName);
            SynchronizationContext saved = SynchronizationContext.Current;
            try
            {
                fresh.GetMethod(method).Invoke(Activator.CreateInstance(fresh), args);
            }
            catch (TargetInvocationException e)
            {
                ExceptionDispatchInfo.Capture(e.InnerException).Throw();
            }
            finally
            {
                SynchronizationContext.SetSynchronizationContext(saved);
            }
        }

        class AppContext : AssemblyLoadContext
        {
            protected override Assembly Load(AssemblyName name) =>
                name.Name is "PegSolitaire" or "Android" or "PegSolitaire.Tests"
                    ? LoadFromAssemblyPath(Path.Combine(System.AppContext.BaseDirectory, name.Name + ".dll"))
                    : null;
        }
    }
}
