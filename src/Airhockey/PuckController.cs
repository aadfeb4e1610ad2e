/*
 * Turns puck collisions with layer-9 objects into goal callbacks, and lets callers stop the puck
 * by zeroing its Rigidbody velocity.
 */
using System;
using UnityEngine;

namespace Airhockey
{
public class PuckController:MonoBehaviour
{
public Action enemyMadeGoal;
public Action playerMadeGoal;

Rigidbody rigidbody;

private void Awake()
{
rigidbody=GetComponent<Rigidbody>();
}

private void OnCollisionEnter(Collision collision)
{
if(collision.gameObject.layer==9)
{
// Hitting a layer-9 object whose name contains Player credits the enemy; any other layer-9 object
// credits the player.
if(collision.gameObject.name.Contains("Player"))
{
if(enemyMadeGoal!=null)
enemyMadeGoal();
}else
{
if(playerMadeGoal!=null)
playerMadeGoal();
}
}
}

public void ResetVelocity()
{
rigidbody.velocity=Vector3.zero;
}
}
}
