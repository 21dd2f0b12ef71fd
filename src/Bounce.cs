/*
 * Draws each contact's surface normal as a one-unit white debug ray when a 2D collision begins.
 */
using UnityEngine;

public class Bounce : MonoBehaviour
{
  void OnCollisionEnter2D(Collision2D collision)
  {
    foreach (ContactPoint2D hit in collision.contacts)
    {
      Debug.DrawRay(hit.point, hit.normal, Color.white);
    }
  }
}
