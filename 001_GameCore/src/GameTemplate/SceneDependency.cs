/*
 * Base for components with work to do on scene load. LoadDependency runs the subclass coroutine on
 * this behaviour and returns it for callers to yield on.
 */
using System.Collections;
using UnityEngine;

namespace GameTemplate
{
    public abstract class SceneDependency : MonoBehaviour
    {
        
     
        public Coroutine LoadDependency()
        {
            return StartCoroutine(DoLoadDependencies());
        }

        protected abstract IEnumerator DoLoadDependencies();
    
    }
    
    
}
