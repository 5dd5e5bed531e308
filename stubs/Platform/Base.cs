// Stand-in for Java.Lang (the object base class, Class, Thread), Android.Graphics.Color and
// Android.Animation.ObjectAnimator (which sets the animated property to its end value).
using System;
using System.Reflection;

namespace Java.Lang
{
    public class Object : IDisposable
    {
        /// <summary>
        /// Empty in this stub; in Xamarin, Dispose releases the object's Java peer.
        /// </summary>
        public void Dispose() { }
    }

    public class Class : Object
    {
        Class(Type type) { Type = type; }
        public Type Type { get; }
        public static Class FromType(Type type) => new Class(type);
    }

    public class Thread : Object
    {
        public static void Sleep(long millis) => System.Threading.Thread.Sleep((int)millis);
    }
}

namespace Android.Graphics
{
    public struct Color
    {
        readonly int argb;
        Color(int argb) { this.argb = argb; }
        public static Color Argb(int alpha, int red, int green, int blue) => new Color(alpha << 24 | red << 16 | green << 8 | blue);
        public static Color White => new Color(unchecked((int)0xFFFFFFFF));
        public static explicit operator int(Color color) => color.argb;
        public override string ToString() => "#" + argb.ToString("X8");
    }
}

namespace Android.Animation
{
    public class ObjectAnimator : Java.Lang.Object
    {
        readonly object target;
        readonly PropertyInfo property;
        readonly float value;

        ObjectAnimator(object target, string propertyName, float value)
        {
            this.target = target;
            property = target.GetType().GetProperty(char.ToUpperInvariant(propertyName[0]) + propertyName.Substring(1));
            this.value = value;
        }

        /// <summary>Animates to the last value given.</summary>
        public static ObjectAnimator OfFloat(Java.Lang.Object target, string propertyName, params float[] values) =>
            new ObjectAnimator(target, propertyName, values[values.Length - 1]);

        /// <summary>
        /// This stub ignores the duration, and Start sets the end value at once rather than
        /// animating toward it over time as Android does.
        /// </summary>
        public ObjectAnimator SetDuration(long duration) => this;
        public void Start() => property.SetValue(target, value);
    }
}
