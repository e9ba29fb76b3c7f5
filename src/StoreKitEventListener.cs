/*
 * Declares an empty MonoBehaviour with no fields, methods or event handlers.
 */
using UnityEngine;

public class StoreKitEventListener : MonoBehaviour
{
}
