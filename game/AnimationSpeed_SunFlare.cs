/*
 * Main sets the SunFlareAnim clip's speed to 0.02, so it runs 50 times slower than normal.
 */
using System;
using UnityEngine;
[Serializable]
public class AnimationSpeed_SunFlare : MonoBehaviour
{
  public virtual void Start()
  {
  }
  
  public virtual void Update()
  {
  }
  
  public virtual void Main()
  {
    this.animation["SunFlareAnim"].speed = 0.02f;
  }
}
