/*
 * Drops a star until a downward ray finds a surface within 1 unit. myStar is shown only while the
 * star is grounded. StarPickup removes the star through DestroyThisStar.
 */
using UnityEngine;

public class StarObj : MonoBehaviour
{
        public GameObject myStar;
        float starSpawnHeightFromGround = 1;
        int moveSpeed = 1;

        
		// Use this for initialization
		void Awake ()
		{
                myStar.SetActive(false);
		}

        void FixedUpdate()
        {
           
            Vector3 down = transform.TransformDirection(Vector3.down);
            
            if (!(Physics.Raycast(transform.position, down, starSpawnHeightFromGround)))
            {
                // Moves down at 1 unit per second in local space. Inside FixedUpdate, deltaTime
                // returns the fixed step.
                transform.Translate(Vector3.down * moveSpeed * Time.deltaTime);
                myStar.SetActive(false);
            }
            else
            {
                myStar.SetActive(true);
            }
        }


        public void DestroyThisStar()
        {
            Destroy(this.gameObject);
        }
		
}
