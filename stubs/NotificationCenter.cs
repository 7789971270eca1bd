// Stands in for the NotificationCenter script the game took from the Unity wiki (not in src/):
// observers register for a name; posting calls the method of that name on every live observer,
// with the Notification when the method takes one parameter and with none when it takes none.
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

public class NotificationCenter
{
    static NotificationCenter defaultCenter;
    public static NotificationCenter DefaultCenter => defaultCenter ?? (defaultCenter = new NotificationCenter());

    readonly Dictionary<string, List<Component>> observers = new Dictionary<string, List<Component>>();

    public class Notification
    {
        public string name;
        public Hashtable data;

        public Notification(string name, Hashtable data = null)
        {
            this.name = name;
            this.data = data;
        }
    }

    public void AddObserver(Component observer, string name)
    {
        if (!observers.TryGetValue(name, out List<Component> list)) observers[name] = list = new List<Component>();
        if (!list.Contains(observer)) list.Add(observer);
    }

    public void PostNotification(Component sender, string name) => PostNotification(new Notification(name));

    public void PostNotification(Component sender, string name, Hashtable data) => PostNotification(new Notification(name, data));

    public void PostNotification(Notification notification)
    {
        if (!observers.TryGetValue(notification.name, out List<Component> list)) return;
        list.RemoveAll(o => o == null);   // destroyed observers
        foreach (Component observer in list.ToArray())
        {
            if (observer == null) continue;
            MethodInfo method = FindMethod(observer.GetType(), notification.name);
            if (method == null) continue;
            object[] args = method.GetParameters().Length == 1 ? new object[] { notification } : null;
            method.Invoke(observer, BindingFlags.DoNotWrapExceptions, null, args, null);
        }
    }

    // The most derived instance method of that name, public or not, taking no parameter or a Notification.
    static MethodInfo FindMethod(System.Type type, string name)
    {
        const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
        for (System.Type t = type; t != null; t = t.BaseType)
            foreach (MethodInfo m in t.GetMethods(flags))
            {
                if (m.Name != name) continue;
                ParameterInfo[] ps = m.GetParameters();
                if (ps.Length == 0 || (ps.Length == 1 && ps[0].ParameterType.IsAssignableFrom(typeof(Notification))))
                    return m;
            }
        return null;
    }
}
