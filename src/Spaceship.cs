/*
 * Adds firing to the player character: holding Jump shoots a bullet half a unit above it at most
 * every 0.75 seconds, and only while play is allowed.
 */
using Fenverio.WallBreaker;
using UnityEngine;

public class Spaceship : MainCharacter
{
    public GameObject bullet;

    private float shootCooldown = 0.75f;
    private float lastShootTime;

    void Start()
    {
        base.Start();
        // At Time.time 0 the check 0 >= -0.75 + 0.75 passes, so the first shot is immediate.
        lastShootTime = -shootCooldown; // Initialisation pour permettre de tirer immédiatement au début

    }

    void FixedUpdate()
    {
        base.FixedUpdate();

        if (Input.GetButton("Jump") && Time.time >= lastShootTime + shootCooldown && Fenverio.WallBreaker.GameManager.Instance.canPlay == true)
        {
            Shoot();
            lastShootTime = Time.time;
        }
    }

    void Shoot()
    {
        Instantiate(this.bullet, new Vector2(mainCharacter.position.x, mainCharacter.position.y + 0.5f), Quaternion.identity);
    }
}
