/*
 * Declares PushManager as an empty singleton subclass with no members.
 */
using UnityEngine;

public class PushManager : Singleton<PushManager>
{
}
