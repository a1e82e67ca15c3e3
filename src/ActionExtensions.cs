/*
 * Extension methods let an Action with zero to four arguments be raised through one shared
 * routine, and that routine does nothing when the delegate is null. Each typed overload boxes its
 * arguments into an object array and passes them to SafeInvokeLogic. By default SafeInvokeLogic
 * calls each subscriber separately, so a handler that throws is logged and the later handlers
 * still run.
 */
using System;
using UnityEngine;

public static class ActionExtensions {
    public static void SafeInvoke(this Action action, bool useTryCatch = true) {
        SafeInvokeLogic(action, useTryCatch);
    }

    public static void SafeInvoke<T>(this Action<T> action, T parameter, bool useTryCatch = true) {
        SafeInvokeLogic(action, useTryCatch, parameter);
    }

    public static void SafeInvoke<T, J>(this Action<T, J> action, T parameter1, J parameter2, bool useTryCatch = true) {
        SafeInvokeLogic(action, useTryCatch, parameter1, parameter2);
    }

    public static void SafeInvoke<T, J, K>(this Action<T, J, K> action, T parameter1, J parameter2, K parameter3,
        bool useTryCatch = true) {
        SafeInvokeLogic(action, useTryCatch, parameter1, parameter2, parameter3);
    }

    public static void SafeInvoke<T, J, K, Q>(this Action<T, J, K, Q> action, T parameter1, J parameter2, K parameter3, Q parameter4,
        bool useTryCatch = true) {
        SafeInvokeLogic(action, useTryCatch, parameter1, parameter2, parameter3, parameter4);
    }

    /// <summary>
    /// When useTryCatch is false, the whole multicast delegate is called at once, so the first
    /// exception stops the later handlers and reaches the caller wrapped by DynamicInvoke in a
    /// TargetInvocationException.
    /// </summary>
    private static void SafeInvokeLogic(Delegate action, bool useTryCatch, params object[] actionParameters) {
        if (action == null) return;

        if (!useTryCatch) {
            action.DynamicInvoke(actionParameters);
            return;
        }

        // GetInvocationList splits the multicast delegate into its subscribers so that each one
        // gets its own try block.
        var delegates = action.GetInvocationList();

        foreach (var del in delegates) {
            try {
                del.DynamicInvoke(actionParameters);
            } catch (Exception e) {
                Debug.LogError(
                    $"SafeInvokeLogic encountered an exception at '{del.Target}.{del.Method}:\n\n{e}");
            }
        }
    }
}
