/*
 * Drives an air-dropped bomb that falls toward the world origin, explodes there and then plays a
 * two-stage screen flash. One countdown, _time, starts at CONST.aeroBombFallTime, and FixedUpdate
 * subtracts the physics step from it each tick, choosing a phase by its value. Above 0 the bomb
 * moves in. On the crossing of 0 it pushes every beam, beam child and triangle outward through
 * ApplyExplosion. Between 0 and -1 the cam overlay brightens, at -1 all beams are removed and the
 * after prefabs are spawned, and between -1 and -2 the overlay fades.
 */
using System;
using CompilerGenerated;
using Boo.Lang.Runtime;
using UnityScript.Lang;

[System.Serializable]
public class AeroBomb : UnityEngine.MonoBehaviour
{
    public AeroBomb(){ _time = CONST.aeroBombFallTime;}

    #region Fields
    /// <summary>
    /// Seconds left until impact while positive; after impact it keeps counting below zero to drive
    /// the flash phases, and stops changing at -2 or lower.
    /// </summary>
    private float _time;
    public UnityEngine.ParticleEmitter fx;
    public UnityEngine.GUITexture cam;
    public UnityEngine.GameObject[] after;
    /// <summary>
    /// Optional callback, invoked once when _time first drops to -1 or below; if it is null it is
    /// skipped.
    /// </summary>
    public ClearCallback _Clear;
    #endregion

    #region Methods
    public virtual void Awake()
    {
        UnityEngine.Vector3 tilt;
        // Random tilt of -10 to 10 degrees about X and Z only, so the fall line leans slightly off
        // vertical.
        tilt = new UnityEngine.Vector3(UnityEngine.Random.value*20-10, 0, UnityEngine.Random.value*20-10);
        UnityEngine.Quaternion rotation = transform.rotation;
        rotation.eulerAngles = tilt;
        transform.rotation = rotation;
        // The start point lies on the just-tilted up axis, 10 units per second of fall time from
        // the origin, so a 3 s fall starts 30 units out.
        transform.position = transform.up*_time*10;
        
		if (!SoundMusic.IsOnSound())
			UnityEngine.Object.Destroy(audio);
    }

    public virtual void FixedUpdate()
    {
        if (_time > 0)
        {       
            _time -= UnityEngine.Time.fixedDeltaTime;
            // Impact step, reached only on the tick where the countdown crosses zero.
            if (_time <= 0)
            {
                transform.position = UnityEngine.Vector3.zero;
                UnityEngine.Vector3 tilt;
                tilt = UnityEngine.Vector3.zero;
                UnityEngine.Quaternion rotation = transform.rotation;
                rotation.eulerAngles = tilt;
                transform.rotation = rotation;
                ((UnityEngine.ParticleEmitter)UnityEngine.Object.Instantiate(fx)).transform.position = new UnityEngine.Vector3(1, (float)0.5, 0);
                ((UnityEngine.ParticleEmitter)UnityEngine.Object.Instantiate(fx)).transform.position = new UnityEngine.Vector3(-1, (float)0.5, 0);
                ((UnityEngine.ParticleEmitter)UnityEngine.Object.Instantiate(fx)).transform.position = new UnityEngine.Vector3(0, (float)0.5, 1);
                ((UnityEngine.ParticleEmitter)UnityEngine.Object.Instantiate(fx)).transform.position = new UnityEngine.Vector3(0, (float)0.5, -1);
                // The mesh is hidden after four effect copies are placed 1 unit around the origin
                // and 0.5 up; the object stays alive to run the flash phases.
                renderer.enabled=false;		
                CameraClass.BigShake();
                // Each element is converted by RuntimeServices.Coerce if it is not already a
                // BeamClass, then pushed along with its direct child transforms.
                System.Collections.IEnumerator beamEnumerator = UnityScript.Lang.UnityRuntimeServices.GetEnumerator(BeamClass.allBeams);
                while (beamEnumerator.MoveNext()) {
                    object beamObject = beamEnumerator.Current;
                    if (!(beamObject is BeamClass)) beamObject = RuntimeServices.Coerce(beamObject, typeof(BeamClass));
                    var beam = (BeamClass)beamObject;
                    {
                        ApplyExplosion(beam.rigidbody);
                        UnityScript.Lang.UnityRuntimeServices.Update(beamEnumerator, beam);
                        System.Collections.IEnumerator childEnumerator = UnityScript.Lang.UnityRuntimeServices.GetEnumerator(beam.transform);
                        {
                            UnityScript.Lang.UnityRuntimeServices.Update(beamEnumerator, beam);
                            while(childEnumerator.MoveNext()) {
                                object childObject = childEnumerator.Current;
                                if (!(childObject is UnityEngine.Transform)) childObject = RuntimeServices.Coerce(childObject, typeof(UnityEngine.Transform));
                                var child = (UnityEngine.Transform)childObject;
                                {
                                    ApplyExplosion(child.rigidbody);
                                    UnityScript.Lang.UnityRuntimeServices.Update(childEnumerator, child);
                                }
                            }
                        }
                    }
                }
                {
                    // Triangles get the same push, but their children are not visited.
                    System.Collections.IEnumerator triangleEnumerator = UnityScript.Lang.UnityRuntimeServices.GetEnumerator(TriangleClass.allTriangles);
                    while(triangleEnumerator.MoveNext()) {
                        object triangleObject = triangleEnumerator.Current;
                        if (!(triangleObject is TriangleClass)) triangleObject = RuntimeServices.Coerce(triangleObject, typeof(TriangleClass));
                        var triangle = (TriangleClass)triangleObject;
                        {
                            ApplyExplosion(triangle.rigidbody);
                            UnityScript.Lang.UnityRuntimeServices.Update(triangleEnumerator, triangle);
                        }
                    }
                }
            }
            else
            {	
                // MovePosition targets the point _time*10 units along the up axis, so the bomb
                // closes on the origin at 10 units per second.
                rigidbody.MovePosition(transform.up*_time*10);
            }	
        }
        else if (_time > -1)
        {
            _time -= UnityEngine.Time.fixedDeltaTime;
            var col = UnityEngine.Color.gray;
            // Brightening: rgb is gray times 1-_time and alpha is -_time, so at -0.5 rgb is 0.75
            // with alpha 0.5, reaching white and opaque at -1.
            col = UnityEngine.Color.gray*(1-_time);
            cam.color = col;
            col.a = -_time;
            cam.color = col;
            if (_time <= -1)
            {
                // Walks allBeams from the last index down to 0, calling Remove on each.
                int beamIndex = BeamClass.allBeams.length - 1;
                while (beamIndex >= 0)
                {
                    object obj = BeamClass.allBeams[beamIndex];
                    if (!(obj is BeamClass)) obj = RuntimeServices.Coerce(obj, typeof(BeamClass));
                    var beam = (BeamClass)obj;
                    beamIndex = beamIndex - 1;
                    beam.Remove();
                }
                // Each after prefab is instantiated as a child of this bomb; an empty array spawns
                // nothing.
                int index = 0;
                var items = after;
                int count = items.Length;
                while (index < count)
                {
                    var item = items[index];
                   ((UnityEngine.GameObject) UnityEngine.Object.Instantiate(item)).transform.parent = transform;
                    index = index + 1;
                }
                
                CameraClass.Shake();
                if (_Clear != null)
                    _Clear();
            }
        }
        else if (_time > -2)
        {
            _time -= UnityEngine.Time.fixedDeltaTime;
            var col = UnityEngine.Color.gray;
            // Fading carries on from the white peak: at -1 rgb is 1 and alpha 1, at -1.5 rgb is
            // 0.75 and alpha 0.5, and at -2 rgb is 0.5 and alpha 0.
            col = UnityEngine.Color.gray*(3+_time);
            cam.color = col;
            col.a = 2+_time;
            cam.color = col;
        }
    }

    /// <summary>
    /// Pushes a body away from the origin with a force of 500 times its mass, so every body gets
    /// the same acceleration; mass 2 gives 1000. The force acts at the bounds point nearest the
    /// origin, so off-center bodies also spin. A missing or destroyed rigidbody is ignored, and
    /// bounds that contain the origin give a zero direction and no push.
    /// </summary>
    private void ApplyExplosion(UnityEngine.Rigidbody rigidbody)
    {
        if (!rigidbody)
            return;

        UnityEngine.Vector3 position;
        position = rigidbody.ClosestPointOnBounds(UnityEngine.Vector3.zero);
        rigidbody.WakeUp();
        var strength = 500*rigidbody.mass;
        var force = position.normalized*strength;
        rigidbody.AddForceAtPosition(force, position);
    }
    #endregion
}
