/*
 * Holds references to open and closed hatch objects and a canon.
 */
using UnityEngine;

public class PirateCanonHandler : MonoBehaviour {
    public GameObject HatchOpen;
    public GameObject HatchClose;
    public GameObject Canon;
}
