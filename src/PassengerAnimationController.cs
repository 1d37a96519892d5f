/*
 * Caches the object's Animator component in Anim when the object starts.
 */
using UnityEngine;
public class PassengerAnimationController : MonoBehaviour
{

  public Animator Anim;
  private int PassengerIdle = Animator.StringToHash("");

  void Start() {
    Anim = GetComponent<Animator>();
  }

  void Update() {
  }
}
