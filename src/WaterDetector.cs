/*
 * When a collider with a Rigidbody2D enters this trigger, calls Splash on the parent's Water
 * component, passing this object's x position and the body's vertical velocity times its mass
 * divided by 40.
 */
using UnityEngine;
using HutongGames.PlayMaker;

public class WaterDetector : MonoBehaviour
    {
        void OnTriggerEnter2D(Collider2D Hit)
        {
            
                if (Hit.GetComponent<Rigidbody2D>() != null)
                {
                    // The last argument is false only for colliders tagged "BRO"; for example, a
                    // body falling at -10 with mass 4 passes -1.
                    if(Hit.tag != "BRO")
                        transform.parent.GetComponent<Water>().Splash(transform.position.x, Hit.GetComponent<Rigidbody2D>().velocity.y * Hit.GetComponent<Rigidbody2D>().mass / 40f, true);
                    else
                        transform.parent.GetComponent<Water>().Splash(transform.position.x, Hit.GetComponent<Rigidbody2D>().velocity.y * Hit.GetComponent<Rigidbody2D>().mass / 40f, false);
                }
            
        }
   }
