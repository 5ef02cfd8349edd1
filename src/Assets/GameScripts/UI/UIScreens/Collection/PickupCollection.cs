using UnityEngine;

// The 3D model of a collection item, as it is picked up in the levels; the collection share panel shows one (its
// test model stands in for an item that has no model of its own).
public class PickupCollection : MonoBehaviour
{
}
