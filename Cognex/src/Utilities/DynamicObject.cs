using System;
using System.Reflection;
using System.ComponentModel;
using System.Collections.Generic;
using System.Globalization;
using System.Windows.Forms.Design;
using System.Drawing.Design;

namespace Cognex.Utilities
{
#region DynamicObject
    /// <summary>
    /// Wraps any object and presents a different view of it.  This object is meant to be data-bound
    /// to a PropertyGrid; therefore it implements INotifyPropertyChanged and has a custom TypeDescriptionProvider.
    /// The property path is followed through both Public and NonPublic properties.
    /// </summary>
    [TypeDescriptionProvider(typeof(DynamicObjectTypeDescriptionProvider))]
    public sealed class DynamicObject : INotifyPropertyChanged
    {
        #region members

        // The path components and the objects resolved along the path; objects_[0] is the root.
        internal string[] components_;
        internal object[] objects_;
        PropertyChangedEventHandler propChanged_;

        #endregion

        #region public

        /// <summary>
        /// Construct a DynamicObject.
        /// </summary>
        /// <param name="root">the object to spelunk</param>
        /// <param name="propertyPath">the path to the desired object or property, specified like "A.B.C"</param>
        public DynamicObject(object root, string propertyPath)
        {
            if (root == null)
                throw new ArgumentNullException("root");
            if (string.IsNullOrEmpty(propertyPath))
                throw new ArgumentNullException("propertyPath");

            components_ = propertyPath.Split('.');
            objects_ = new object[components_.Length + 1];
            objects_[0] = root;
        }

        /// <summary>
        /// This event is thrown when any property of the wrapped object has changed, or if 
        /// the object has "bottomed out".  In the "bottom out" case, obviously all properties
        /// would need to be refreshed, so we just throw the event for the root DynamicObject.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged
        {
            add
            {
                if (propChanged_ == null)
                {
                    // Make sure the bottom-out object is resolved.
                    ResolveObjects(0);

                    // Make sure the chain of objects is hooked to us (if need be)
                    AddHandlers(0);
                }

                // Add our caller as a notification recipient.
                propChanged_ += value;
            }

            remove
            {
                // Remove our caller from the list of observers.
                propChanged_ -= value;

                // Look for zero observers.
                if (propChanged_ == null)
                {
                    // Not interested in events anymore..
                    ClearHandlers(0);

                    // Allow garbage collection to happen up to the bottomed out object.
                    ClearObjects(1);
                }
            }
        }

        #endregion

        #region private

        // Step through all the objects, looking for nulls.  If there is a null, stop resolving.
        private void ResolveObjects(int firstIndex)
        {
            for (int i = firstIndex; i < objects_.Length; ++i)
            {
                object o = objects_[i];

                // Bail if it is null.
                if (o == null)
                    return;

                if (i < objects_.Length - 1)
                {
                    // Find the desired property exposed by this object.
                    PropertyInfo info = o.GetType().GetProperty(components_[i], BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);

                    // This is the "next object for nulling" or "next object for expansion" reference.
                    objects_[i + 1] = info.GetValue(o, null);
                }
            }
        }

        // Add PropertyChanged handlers.
        private void AddHandlers(int firstIndex)
        {
            // Keep going until we hit something that wasn't expandable.
            for (int i = firstIndex; i < objects_.Length && objects_[i] != null; ++i)
            {
                // If this is an observable object, hook us up as an observer.
                INotifyPropertyChanged npc = objects_[i] as INotifyPropertyChanged;
                if (npc != null)
                {
                    // Hook up OnPropertyChanged.
                    npc.PropertyChanged += OnPropertyChanged;
                }
            }
        }

        // Clear all index references so that they can be GC'd.
        private void ClearObjects(int firstIndex)
        {
            // Keep going until we hit something that wasn't expandable.
            for (int i = firstIndex; i < objects_.Length && objects_[i] != null; ++i)
            {
                objects_[i] = null;
            }
        }

        // Remove PropertyChanged handlers.
        private void ClearHandlers(int firstIndex)
        {
            // Keep going until we hit something that wasn't expandable.
            for (int i = firstIndex; i < objects_.Length && objects_[i] != null; ++i)
            {
                // If this is an observable object, unhook us as an observer.
                INotifyPropertyChanged npc = objects_[i] as INotifyPropertyChanged;
                if (npc != null)
                {
                    // Unhook OnPropertyChanged.
                    npc.PropertyChanged -= OnPropertyChanged;
                }
            }
        }

        void OnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Find out who fired the event.
            int index = Array.IndexOf(objects_, sender);

            // Do the property changed notification.
            if (index == objects_.Length - 1)
            {
                if (propChanged_ != null)
                    propChanged_(this, e);
            }

            // Did we detect a change in the object graph..?
            else if (e.PropertyName == components_[index])
            {
                bool beforeBottoms = (objects_[objects_.Length - 1] != null); // before null-resolving
                bool afterBottoms = false;

                // Unhook and clear everything past the changed object.
                if (propChanged_.GetInvocationList().Length > 0)
                    ClearHandlers(index + 1);
                ClearObjects(index + 1);

                // Get the new object.
                PropertyInfo info = sender.GetType().GetProperty(components_[index], BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
                objects_[index + 1] = info.GetValue(sender, null);
                ResolveObjects(index + 1);

                // Only watch for property changes in objects which might have listeners.
                if (propChanged_.GetInvocationList().Length > 0)
                    AddHandlers(index + 1);

                afterBottoms = (objects_[objects_.Length - 1] != null); // after null-resolving

                // If the new object or our previous one were non-null, refresh everything (meaning
                // all properties changed--not just our tail properties).
                if (beforeBottoms || afterBottoms)
                {
                    if (propChanged_ != null)
                        propChanged_(this, new PropertyChangedEventArgs(null));
                }
            }
        }

        #endregion
    }

    #endregion // DynamicObject

    #region DynamicObjectTypeDescriptionProvider & DynamicObjectTypeDescriptor
    // This class replaces type descriptors for a DynamicObject.
    class DynamicObjectTypeDescriptionProvider : TypeDescriptionProvider
    {
        #region public

        public override ICustomTypeDescriptor GetTypeDescriptor(Type objectType, object instance)
        {
            // Get the object being replaced.
            DynamicObject obj = instance as DynamicObject;

            // Look at the object at the end of the path.
            object wrappedObj = obj.objects_[obj.objects_.Length - 1];
            if (wrappedObj != null)
            {
                // If we got to bottom, the underlying object is the replacement type descriptor.
                return new DynamicObjectTypeDescriptor(
                    TypeDescriptor.GetProvider(wrappedObj).GetTypeDescriptor(wrappedObj));
            }
            else
            {
                // Find the last object that was resolved.
                int i = 0;
                while (obj.objects_[i + 1] != null)
                    ++i;

                Type destTypeParent = obj.objects_[i].GetType();

                for (; i < obj.components_.Length; ++i)
                    destTypeParent =
                        destTypeParent.GetProperty(obj.components_[i], BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).PropertyType;

                // Return the declared type at the end of the path.
                return new DynamicObjectTypeDescriptor(
                    TypeDescriptor.GetProvider(destTypeParent).GetTypeDescriptor(destTypeParent));
            }
        }

        #endregion
    }

    // This class replaces the PropertyDescriptors for a DynamicObject.
    class DynamicObjectTypeDescriptor : CustomTypeDescriptor
    {
        #region public

        public DynamicObjectTypeDescriptor(ICustomTypeDescriptor parent) : base(parent)
        {
        }

        public override PropertyDescriptorCollection GetProperties()
        {
            // Get the properties we're overriding.
            PropertyDescriptorCollection originals = base.GetProperties();

            // Replace each of these with our own descriptor.
            PropertyDescriptor[] newProperties = new PropertyDescriptor[originals.Count];
            for (int i = 0; i < originals.Count; ++i)
                newProperties[i] = MyTypeConverter.WrapProp(originals[i]);

            // Create a new collection.
            return new PropertyDescriptorCollection(newProperties);
        }

        #endregion
    }
    #endregion

    #region MyTypeConverter

    class MyTypeConverter : TypeConverter
    {
        #region DynamicObjectPropertyDescriptor
        // Replacement for PropertyDescriptor
        protected class DynamicObjectPropertyDescriptor : SimplePropertyDescriptor
        {
            #region public

            List<EventHandler> handlers_ = new List<EventHandler>();
            PropertyDescriptor propDescriptor_;
            int nHandlers_;

            public DynamicObjectPropertyDescriptor(PropertyDescriptor propDescriptor)
                : base(propDescriptor.ComponentType, propDescriptor.Name, propDescriptor.PropertyType)
            {
                propDescriptor_ = propDescriptor;
            }

            public override object GetValue(object component)
            {
                // If the inner object is not null, return its value.
                DynamicObject dync = component as DynamicObject;
                object value = dync.objects_[dync.objects_.Length - 1];

                if (value != null)
                {
                    return propDescriptor_.GetValue(value);
                }
                else
                {
                    // The object is null, return default value for whatever we are visiting right now..
                    if (propDescriptor_.PropertyType.IsClass)
                        return null;

                    if (propDescriptor_.PropertyType.IsEnum)
                        return Enum.ToObject(propDescriptor_.PropertyType, 0);

                    if (propDescriptor_.PropertyType.IsPrimitive)
                        return Convert.ChangeType(0, propDescriptor_.PropertyType, CultureInfo.CurrentCulture);
                }

                // Fallthrough: unhandled object type.
                return null;
            }

            public override void SetValue(object component, object value)
            {
                // If the inner object is not null, set the new value.
                DynamicObject dync = component as DynamicObject;
                object obj = dync.objects_[dync.objects_.Length - 1];
                if (obj != null)
                {
                    // SetValue is virtual, props may want to do special things.
                    propDescriptor_.SetValue(obj, value);
                }
            }

            public override void AddValueChanged(object component, EventHandler handler)
            {
                if (nHandlers_++ == 0)
                    (component as DynamicObject).PropertyChanged += OnPropertyChanged;

                handlers_.Add(handler);
            }

            public override void RemoveValueChanged(object component, EventHandler handler)
            {
                if (--nHandlers_ == 0)
                    (component as DynamicObject).PropertyChanged -= OnPropertyChanged;

                handlers_.Remove(handler);
            }
            public override bool SupportsChangeEvents
            {
                get
                {
                    return true;
                }
            }

            void OnPropertyChanged(object sender, PropertyChangedEventArgs e)
            {
                // Provide notification to all our handlers.
                if (string.IsNullOrEmpty(e.PropertyName) || e.PropertyName == propDescriptor_.Name)
                {
                    foreach (EventHandler handler in handlers_)
                        handler(this, EventArgs.Empty);
                }
            }

            #endregion //public
        }
        #endregion

        #region public

        public static PropertyDescriptor WrapProp(PropertyDescriptor original)
        {
            return new DynamicObjectPropertyDescriptor(original);
        }

        #endregion
    }

    #endregion
}
