// Stand-in for the editor's UnityEventTools: lets the start code wire persistent (scene/prefab) listeners.
using System;

namespace UnityEngine.Events
{
    public static class UnityEventTools
    {
        public static void AddPersistentListener(UnityEventBase unityEvent, UnityAction call) => Add(unityEvent, call, PersistentListenerMode.Void);
        public static void AddPersistentListener<T0>(UnityEvent<T0> unityEvent, UnityAction<T0> call) => Add(unityEvent, call, PersistentListenerMode.EventDefined);
        public static void AddVoidPersistentListener(UnityEventBase unityEvent, UnityAction call) => Add(unityEvent, call, PersistentListenerMode.Void);
        public static void AddObjectPersistentListener<T>(UnityEventBase unityEvent, UnityAction<T> call, T argument) where T : Object
        {
            var pc = Add(unityEvent, call, PersistentListenerMode.Object);
            pc.objectArgument = argument;
            pc.objectArgumentType = typeof(T).AssemblyQualifiedName;
        }
        public static void AddIntPersistentListener(UnityEventBase unityEvent, UnityAction<int> call, int argument) => Add(unityEvent, call, PersistentListenerMode.Int).intArgument = argument;
        public static void AddFloatPersistentListener(UnityEventBase unityEvent, UnityAction<float> call, float argument) => Add(unityEvent, call, PersistentListenerMode.Float).floatArgument = argument;
        public static void AddStringPersistentListener(UnityEventBase unityEvent, UnityAction<string> call, string argument) => Add(unityEvent, call, PersistentListenerMode.String).stringArgument = argument;
        public static void AddBoolPersistentListener(UnityEventBase unityEvent, UnityAction<bool> call, bool argument) => Add(unityEvent, call, PersistentListenerMode.Bool).boolArgument = argument;

        static PersistentCall Add(UnityEventBase unityEvent, Delegate call, PersistentListenerMode mode)
        {
            var target = call.Target as Object;
            if (target == null || call.Method.IsStatic)
                throw new ArgumentException("Could not register callback " + call.Method.Name + ": the target must be a UnityEngine.Object instance");
            var pc = new PersistentCall { target = target, methodName = call.Method.Name, mode = mode };
            unityEvent.m_PersistentCalls.Add(pc);
            return pc;
        }
    }
}
