// Stands in for Unity's persistent listeners: the calls a prefab asset keeps in a UnityEvent
// (target object, method, argument). The engine stand-in's UnityEvent holds runtime listeners only,
// which Instantiate does not copy, so a prefab keeps its wiring here, and the clone (whose target is
// pointed at the clone's own component) adds it to its event when it wakes.
using System;
using System.Reflection;
using UnityEngine;
using UnityEngine.Events;

namespace Example
{
    public class PersistentCall : MonoBehaviour
    {
        [SerializeField] private Component source = null;
        [SerializeField] private string eventName = null;
        [SerializeField] private UnityEngine.Object target = null;
        [SerializeField] private string method = null;
        [SerializeField] private string argument = null;

        private void Awake()
        {
            const BindingFlags all = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
            PropertyInfo property = source.GetType().GetProperty(eventName, all);
            object unityEvent = property != null ? property.GetValue(source) : source.GetType().GetField(eventName, all).GetValue(source);
            MethodInfo call = target.GetType().GetMethod(method);

            if (unityEvent is UnityEvent noArgument)
            {
                noArgument.AddListener(() => call.Invoke(target, Arguments(call, null)));
            }
            else
            {
                ((UnityEvent<bool>)unityEvent).AddListener(value => call.Invoke(target, Arguments(call, value)));
            }
        }

        private object[] Arguments(MethodInfo call, object value)
        {
            ParameterInfo[] parameters = call.GetParameters();
            return parameters.Length == 0 ? null : new[] { argument != null ? Convert.ChangeType(argument, parameters[0].ParameterType) : value };
        }
    }
}
