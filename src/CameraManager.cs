/*
 * Keeps the single CameraManager in Instance, destroying any later copy's object in Awake, and
 * exposes its serialized selfie-camera flag.
 */
using UnityEngine;

public class CameraManager : MonoBehaviour
{
    public static CameraManager Instance { get; private set; }

    [SerializeField] private bool isSelfieCamera;

    public bool IsSelfieCamera => isSelfieCamera;

    private void Awake()
    {
        if (Instance == null)
            Instance = this;
        else
            Destroy(gameObject);
    }
}
