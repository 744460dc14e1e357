/*
 * Delegate that returns an IEnumerator, usable as a Unity coroutine, to create a role under root
 * with a RoleGetter.
 */
using System.Collections;
using UnityEngine;
using MyIails;

namespace MyIails
{
	public delegate IEnumerator RoleFac(GameObject root, RoleGetter getter);
}
