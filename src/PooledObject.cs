/*
 * Base of the objects that PoolManager hands out: such an object returns to the pool by setting
 * itself inactive, and is handed out again from there.
 */
using UnityEngine;

public class PooledObject : MonoBehaviour
{
}
