/*
 * Reads raw input axes every frame and moves the Rigidbody2D at a fixed speed on each physics
 * step. Using MovePosition keeps collisions handled by the physics engine.
 */
using UnityEngine;

public class PlayerMovement : MonoBehaviour
{
  public float speed = 5f;
  private Rigidbody2D rb2d;
  private Vector2 movement;
  private Vector2 realPosition;
  private BoxCollider2D boxCol;
  private CircleCollider2D circleCol;
  void Awake()
  {
    rb2d = GetComponent<Rigidbody2D>();
    boxCol = GetComponent<BoxCollider2D>();
    circleCol = GetComponent<CircleCollider2D>();
    realPosition = rb2d.transform.position;
  }

    // Update is called once per frame
    void Update()
    {
      // Raw keyboard axes are −1, 0 or 1 and are not normalised, so diagonal movement is about
      // 1.41 times faster.
      movement.x = Input.GetAxisRaw("Horizontal");
      movement.y = Input.GetAxisRaw("Vertical");
    }

    void FixedUpdate() {
      // With speed 5 and a 0.02 s fixed step, each step moves 0.1 units per axis.
      var pos = rb2d.position + movement * speed * Time.fixedDeltaTime;
      rb2d.MovePosition(pos);
    }
}
