/*
 * Zooms the virtual camera to the hole's size: each call kills the running zoom and tweens the
 * orthographic size to scale × sizePerScale over 0.5 s, so scale 1.5 gives 12.
 */
using Cinemachine;
using DG.Tweening;
using UnityEngine;

public class CameraController : Singleton<CameraController>
{
    [SerializeField] private CinemachineVirtualCamera virtualCam;
    [SerializeField] private float sizePerScale = 8f; // orthographic size for a hole of scale 1
    private Tween tweenSize;

    public CinemachineVirtualCamera GetVirtualCam() => virtualCam;

    public void SetOrthorSizeCamera(float scale)
    {
        if (!virtualCam) return;
        tweenSize.Kill();
        tweenSize = DOTween.To(() => virtualCam.m_Lens.OrthographicSize, x => virtualCam.m_Lens.OrthographicSize = x, scale * sizePerScale, 0.5f);
    }
}
