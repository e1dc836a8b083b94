// Stand-in for MonoMod's HookEndpointManager. The detour is handed on to Harmony: a hook replaces
// the method, gets orig and the arguments, and orig runs the hooked method.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
using System.Runtime.ExceptionServices;
using HarmonyLib;

namespace MonoMod.RuntimeDetour.HookGen
{
    public static class HookEndpointManager
    {
        private static readonly Harmony harmony = new Harmony("MonoMod.RuntimeDetour.HookGen");
        private static readonly Dictionary<MethodBase, List<Delegate>> hooks = new Dictionary<MethodBase, List<Delegate>>();
        [ThreadStatic]
        private static MethodBase runningOriginal;

        /// <summary>
        /// Hooks method with a delegate whose first parameter is orig, followed by the instance of
        /// an instance method and the method's arguments. The last hook added runs first.
        /// </summary>
        public static void Add(MethodBase method, Delegate hookDelegate)
        {
            if (!hooks.TryGetValue(method, out List<Delegate> methodHooks))
            {
                hooks[method] = methodHooks = new List<Delegate>();
                harmony.Patch(method, prefix: new HarmonyMethod(typeof(HookEndpointManager).GetMethod(nameof(Prefix), BindingFlags.Static | BindingFlags.NonPublic)));
            }
            methodHooks.Add(hookDelegate);
        }

        /// <summary>
        /// Takes off the hook equal to hookDelegate (same target and method).
        /// </summary>
        public static void Remove(MethodBase method, Delegate hookDelegate)
        {
            if (hooks.TryGetValue(method, out List<Delegate> methodHooks))
            {
                methodHooks.Remove(hookDelegate);
            }
        }

        private static bool Prefix(MethodBase __originalMethod, object __instance, object[] __args)
        {
            if (runningOriginal == __originalMethod)
            {
                runningOriginal = null;
                return true;
            }
            List<Delegate> methodHooks = hooks[__originalMethod];
            if (methodHooks.Count == 0)
            {
                return true;
            }
            object[] arguments = __originalMethod.IsStatic ? __args : new[] { __instance }.Concat(__args).ToArray();
            CallHook(__originalMethod, methodHooks.Count - 1, arguments);
            return false;
        }

        /// <summary>
        /// Runs hook number index, or the original method below the first hook.
        /// </summary>
        private static void CallHook(MethodBase method, int index, object[] arguments)
        {
            try
            {
                if (index < 0)
                {
                    runningOriginal = method;
                    method.Invoke(method.IsStatic ? null : arguments[0], method.IsStatic ? arguments : arguments.Skip(1).ToArray());
                    return;
                }
                Delegate hook = hooks[method][index];
                Type origType = hook.GetType().GetMethod("Invoke").GetParameters()[0].ParameterType;
                ParameterExpression[] origParameters = origType.GetMethod("Invoke").GetParameters().Select(p => Expression.Parameter(p.ParameterType)).ToArray();
                Delegate orig = Expression.Lambda(origType, Expression.Call(typeof(HookEndpointManager).GetMethod(nameof(CallHook), BindingFlags.Static | BindingFlags.NonPublic),
                    Expression.Constant(method, typeof(MethodBase)), Expression.Constant(index - 1),
                    Expression.NewArrayInit(typeof(object), origParameters.Select(p => Expression.Convert(p, typeof(object))))), origParameters).Compile();
                hook.DynamicInvoke(new object[] { orig }.Concat(arguments).ToArray());
            }
            catch (TargetInvocationException e)
            {
                ExceptionDispatchInfo.Capture(e.InnerException).Throw();
            }
        }
    }
}
