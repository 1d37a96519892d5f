/*
 * Destroys any object whose 3D collider enters this object's trigger.
 */
using UnityEngine;
using System.Collections.Generic;

public class Interaction : MonoBehaviour
{
  private List<GameObject> passengers;

  private void Start()
  {

  }

  private void Update()
  {

  }

  private void OnTriggerEnter(Collider other)
  {
    Destroy(other.gameObject);
  }

}
