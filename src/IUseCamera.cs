/*
 * SetCamera has an overload taking an explicit Camera; RenderCamera is also settable.
 */
using UnityEngine;

public interface IUseCamera
{
    void SetCamera ();
    void SetCamera ( Camera c );
    Camera RenderCamera { get; set; }
}
