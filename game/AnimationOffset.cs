/*
 * Start jumps the AstroidTumble clip to a random time within its length, so copies begin out of
 * step.
 */
using System;
using UnityEngine;
[Serializable]
public class AnimationOffset : MonoBehaviour
{
  public virtual void Start()
  {
    this.animation["AstroidTumble"].time = UnityEngine.Random.Range(0f, this.animation["AstroidTumble"].length);
  }
  
  public virtual void Update()
  {
  }
  
  public virtual void Main()
  {
  }
}
