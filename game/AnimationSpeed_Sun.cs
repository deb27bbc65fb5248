/*
 * Main sets the SlowSpin clip's speed to 0.003, so it plays roughly 333 times slower than normal.
 */
using System;
using UnityEngine;
[Serializable]
public class AnimationSpeed_Sun : MonoBehaviour
{
  public virtual void Start()
  {
  }
  
  public virtual void Update()
  {
  }
  
  public virtual void Main()
  {
    this.animation["SlowSpin"].speed = 3.0E-3f;
  }
}
