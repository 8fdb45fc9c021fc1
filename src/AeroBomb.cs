using System;
using CompilerGenerated;
using Boo.Lang.Runtime;
using UnityScript.Lang;

/// <summary>
/// Sky-dropped bomb: falls for aeroBombFallTime seconds, blasts every beam, child piece and
/// triangle outward from the origin, then fades the screen overlay in and out and clears all beams.
/// </summary>
[System.Serializable]
public class AeroBomb : UnityEngine.MonoBehaviour
{
    public AeroBomb(){ _time = CONST.aeroBombFallTime;}

    #region Fields
    /// <summary>
    /// Countdown through three phases: above 0 the bomb is falling, 0 to -1 the overlay fades in,
    /// -1 to -2 it fades out. Below -2 nothing happens.
    /// </summary>
    private float _time;
    public UnityEngine.ParticleEmitter fx;
    public UnityEngine.GUITexture cam;
    public UnityEngine.GameObject[] after;
    public bk _Clear;
    #endregion

    #region Methods
    public virtual void Awake()
    {
        UnityEngine.Vector3 tmpVector3;
        // Random tilt of up to ±10 degrees on X and Z, so the fall line is slightly slanted.
        tmpVector3 = new UnityEngine.Vector3(UnityEngine.Random.value*20-10, (float)(0), UnityEngine.Random.value*20-10);
        UnityEngine.Quaternion a = transform.rotation;
        a.eulerAngles = tmpVector3;
        transform.rotation = a;
        // Start height is 10 units per second of fall time, along the tilted up axis, so the bomb
        // reaches the origin exactly when _time hits 0.
        transform.position = transform.up*_time*10;
        
		// With sound off the AudioSource is removed, not muted.
		if (!SoundMusic.IsOnSound())
			UnityEngine.Object.Destroy(audio);
    }

    public virtual void FixedUpdate()
    {
        if (_time > 0)
        {       
            _time -= UnityEngine.Time.fixedDeltaTime;
            if (_time <= 0)
            {
                // Snaps to the origin and clears the tilt, because the last fall step leaves it
                // short of zero.
                transform.position = UnityEngine.Vector3.zero;
                UnityEngine.Vector3 tmpVector3;
                tmpVector3 = UnityEngine.Vector3.zero;
                UnityEngine.Quaternion a = transform.rotation;
                a.eulerAngles = tmpVector3;
                transform.rotation = a;
                ((UnityEngine.ParticleEmitter)UnityEngine.Object.Instantiate(fx)).transform.position = new UnityEngine.Vector3(1, (float)0.5, (float)(0));
                ((UnityEngine.ParticleEmitter)UnityEngine.Object.Instantiate(fx)).transform.position = new UnityEngine.Vector3((float)-1, (float)0.5, (float)(0));
                ((UnityEngine.ParticleEmitter)UnityEngine.Object.Instantiate(fx)).transform.position = new UnityEngine.Vector3((float)(0), (float)0.5, (float)1);
                ((UnityEngine.ParticleEmitter)UnityEngine.Object.Instantiate(fx)).transform.position = new UnityEngine.Vector3((float)(0), (float)0.5, (float)-1);
                // Hides the bomb mesh while the object stays alive to run the fade phases.
                renderer.enabled=false;		
                CameraClass.BigShake();
                System.Collections.IEnumerator aEnumerator = UnityScript.Lang.UnityRuntimeServices.GetEnumerator(BeamClass.allBeams);
                while (aEnumerator.MoveNext()) {
                    object aObj = aEnumerator.Current;
                    if (!(aObj is BeamClass)) aObj = RuntimeServices.Coerce(aObj, typeof(BeamClass));
                    var element = (BeamClass)aObj;
                    {
                        // Each beam is pushed, then every child transform of it, so broken pieces
                        // also fly.
                        ApplyExplosion(element.rigidbody);
                        UnityScript.Lang.UnityRuntimeServices.Update(aEnumerator, element);
                        System.Collections.IEnumerator aEnumerator2 = UnityScript.Lang.UnityRuntimeServices.GetEnumerator(element.transform);
                        {
                            UnityScript.Lang.UnityRuntimeServices.Update(aEnumerator, element);
                            while(aEnumerator2.MoveNext()) {
                                object aObj2 = aEnumerator2.Current;
                                if (!(aObj2 is UnityEngine.Transform)) aObj2 = RuntimeServices.Coerce(aObj2, typeof(UnityEngine.Transform));
                                var element2 = (UnityEngine.Transform)aObj2;
                                {
                                    ApplyExplosion(element2.rigidbody);
                                    UnityScript.Lang.UnityRuntimeServices.Update(aEnumerator2, element2);
                                }
                            }
                        }
                    }
                }
                {
                    System.Collections.IEnumerator aEnumerator2 = UnityScript.Lang.UnityRuntimeServices.GetEnumerator(TriangleClass.allTriangles);
                    while(aEnumerator2.MoveNext()) {
                        object aObj = aEnumerator2.Current;
                        if (!(aObj is TriangleClass)) aObj = RuntimeServices.Coerce(aObj, typeof(TriangleClass));
                        var element2 = (TriangleClass)aObj;
                        {
                            ApplyExplosion(element2.rigidbody);
                            UnityScript.Lang.UnityRuntimeServices.Update(aEnumerator2, element2);
                        }
                    }
                }
            }
            else
            {	
                // MovePosition keeps the fall on the physics step. Position is 10 × remaining
                // time, so it moves at a steady 10 units per second.
                rigidbody.MovePosition(transform.up*_time*10);
            }	
        }
        else if (_time > -1)
        {
            _time -= UnityEngine.Time.fixedDeltaTime;
            var col = UnityEngine.Color.gray;
            // Fade-in: as _time goes 0 → -1, brightness goes from 1× to 2× gray and alpha from 0
            // to 1.
            col = UnityEngine.Color.gray*(1-_time);
            cam.color = col;
            col.a = -_time;
            cam.color = col;
            if (_time <= -1)
            {
                // Walks backward because Remove may take the beam out of allBeams while it is
                // being walked.
                int anonymousIndex1 = checked(BeamClass.allBeams.length - 1);
                while (anonymousIndex1 >= 0)
                {
                    object obj = BeamClass.allBeams[anonymousIndex1];
                    if (!(obj is BeamClass)) obj = RuntimeServices.Coerce(obj, typeof(BeamClass));
                    var element = (BeamClass)obj;
                    anonymousIndex1 = checked(anonymousIndex1 - 1);
                    element.Remove();
                }
                int __index = 0;
                var items = after;
                int __len = items.Length;
                while (__index < __len)
                {
                    var item = items[__index];
                   ((UnityEngine.GameObject) UnityEngine.Object.Instantiate(item)).transform.parent = transform;
                    __index = checked(__index + 1);
                }
                
                CameraClass.Shake();
                // Notifies listeners, if any, once the screen is fully covered and the beams are
                // gone.
                if (_Clear != null)
                    _Clear();
            }
        }
        else if (_time > -2)
        {
            _time -= UnityEngine.Time.fixedDeltaTime;
            var col = UnityEngine.Color.gray;
            // Fade-out: as _time goes -1 → -2, brightness drops from 2× to 1× gray and alpha from
            // 1 to 0.
            col = UnityEngine.Color.gray*(3+_time);
            cam.color = col;
            col.a = 2+_time;
            cam.color = col;
        }
    }

    /// <summary>
    /// Pushes a body away from the world origin (the blast center) with a force of 500 × mass, so
    /// every piece gets the same change in speed whatever its weight.
    /// </summary>
    private void ApplyExplosion(UnityEngine.Rigidbody rigidbody)
    {
        // Pieces with no Rigidbody are skipped.
        if (!rigidbody)
            return;

        UnityEngine.Vector3 position;
        // Uses the point of the bounds nearest the origin, so the force is applied off-center and
        // adds spin. A body whose bounds contain the origin gets a zero direction and no push.
        position = rigidbody.ClosestPointOnBounds(UnityEngine.Vector3.zero);
        // Sleeping bodies would ignore the force.
        rigidbody.WakeUp();
        var e = (float)(500*rigidbody.mass);
        var f = position.normalized*e;
        rigidbody.AddForceAtPosition(f, position);
    }
    #endregion
}
