/*
 * Main sets the Cloud_Anim clip's speed to 0.07, about one fourteenth of normal playback rate.
 */
using System;
using UnityEngine;
[Serializable]
public class AnimationSpeed_Cloud : MonoBehaviour
{
  public virtual void Start()
  {
  }
  
  public virtual void Update()
  {
  }
  
  public virtual void Main()
  {
    this.animation["Cloud_Anim"].speed = 0.07f;
  }
}
