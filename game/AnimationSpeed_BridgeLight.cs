/*
 * Main sets the SlowSpin clip's speed to 0.05, so it plays at one twentieth of normal rate.
 */
using System;
using UnityEngine;
[Serializable]
public class AnimationSpeed_BridgeLight : MonoBehaviour
{
  public virtual void Start()
  {
  }
  
  public virtual void Update()
  {
  }
  
  public virtual void Main()
  {
    this.animation["SlowSpin"].speed = 0.05f;
  }
}
