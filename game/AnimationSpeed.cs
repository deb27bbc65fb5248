/*
 * Main slows the SlowSpin clip to 0.005 speed, playing 200 times slower than normal.
 */
using System;
using UnityEngine;
[Serializable]
public class AnimationSpeed : MonoBehaviour
{
  public virtual void Start()
  {
  }
  
  public virtual void Update()
  {
  }
  
  public virtual void Main()
  {
    this.animation["SlowSpin"].speed = 0.005f;
  }
}
