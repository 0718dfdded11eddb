/*
 * Abstract component contract for exposing a resource's Type and for reading or replacing the
 * resource as an untyped object.
 */
using System;
using UnityEngine;

namespace Midavel.GameTemplate.DevTool
{
    public abstract class ResourceTestBase : MonoBehaviour
    {
        public abstract Type ResourceType { get; }
        public abstract void SetResource(object resource);
        public abstract object GetResource();
    }
}
