/*
 * Declares a MonoBehaviourEx subclass that adds no members of its own.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine.EventSystems;

public class ScrollRectEX : MonoBehaviourEx
{
   
}
