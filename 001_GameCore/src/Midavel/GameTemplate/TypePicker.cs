/*
 * Stores a type as its assembly-qualified name string so that it can be serialized, then resolves
 * it with Type.GetType and instantiates it through Activator.CreateInstance, which needs a
 * parameterless constructor. TypePickerQualifier is an attribute that carries a base type to
 * narrow which types may be picked.
 */
using System;
using UnityEngine;

namespace Midavel.GameTemplate
{
    /// <summary>
    /// Represents a type and allows to dynamically (at runtime) create objects of that type. On the inspector side, the
    /// TypePicker can be used to pick the type that this class should reference.
    /// </summary>
    [Serializable]
    public class TypePicker
    {
        /// <summary>
        /// Holds the name of the string field, so code that works with serialized properties can
        /// find the field without a literal.
        /// </summary>
        public static string SerializedPropertyName = nameof(AssemblyQualifiedName);
        public string AssemblyQualifiedName;

        /// <summary>
        /// The type that was picked with the TypePicker.
        /// </summary>
        public Type PickedType => Type.GetType(AssemblyQualifiedName);

        /// <summary>
        /// Creates a new generic object from the picked type.
        /// </summary>
        public object GetNewGenericObject()
        {
            return Activator.CreateInstance(PickedType);
        }
    }

    /// <summary>
    /// When the TypePicker is used as a field on a MonoBehaviour, the TypePickerQualifier can be used to restrict the
    /// type filter to a certain type.
    /// </summary>
    public class TypePickerQualifier : PropertyAttribute
    {
        public Type type;

        public TypePickerQualifier(Type type)
        {
            this.type = type;
        }
    }
}
