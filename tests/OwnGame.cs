using System;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Runtime.ExceptionServices;
using System.Runtime.Loader;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace GildedSkins.Tests
{
    /// <summary>
    /// Gives each test a game of its own, as a new process of the game would be: the plug-in, the
    /// stand-ins, the host and the tests are loaded afresh, and the test runs there.
    /// </summary>
    internal static class OwnGame
    {
        private static readonly string[] freshAssemblies = { "GildedSkins", "Stubs", "Example", "GildedSkins.Tests" };

        /// <summary>
        /// True where the calling test has just run in a game of its own; false inside that game,
        /// where the test goes on.
        /// </summary>
        internal static bool Ran()
        {
            if (AssemblyLoadContext.GetLoadContext(typeof(OwnGame).Assembly) != AssemblyLoadContext.Default)
            {
                return false;
            }
            MethodBase test = new StackFrame(1).GetMethod();
            Type testClass = new Context().LoadFromAssemblyName(typeof(OwnGame).Assembly.GetName()).GetType(test.DeclaringType.FullName);
            try
            {
                testClass.GetMethod(test.Name).Invoke(Activator.CreateInstance(testClass), null);
            }
            catch (TargetInvocationException e)
            {
                ExceptionDispatchInfo.Capture(e.InnerException).Throw();
            }
            return true;
        }

        private class Context : AssemblyLoadContext
        {
            protected override Assembly Load(AssemblyName assemblyName)
            {
                return Array.IndexOf(freshAssemblies, assemblyName.Name) >= 0 ? LoadFromAssemblyPath(Path.Combine(AppContext.BaseDirectory, assemblyName.Name + ".dll")) : null;
            }
        }
    }
}
