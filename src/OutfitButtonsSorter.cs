/*
 * Component with no members; it only marks its object.
 */
using UnityEngine;

public class OutfitButtonsSorter : MonoBehaviour
{
}
