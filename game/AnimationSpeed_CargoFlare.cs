/*
 * Main sets the CargoFlare_Spin clip's speed to 0.01, so one normal second of animation takes 100
 * seconds.
 */
using System;
using UnityEngine;
[Serializable]
public class AnimationSpeed_CargoFlare : MonoBehaviour
{
  public virtual void Start()
  {
  }
  
  public virtual void Update()
  {
  }
  
  public virtual void Main()
  {
    this.animation["CargoFlare_Spin"].speed = 0.01f;
  }
}
