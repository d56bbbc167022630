/*
 * Abstract base for game scenes that owns a type-keyed set of cameras. It drives them after each
 * base update, fixed update, late update and OnGUI call. Entering makes sure a GamingCamera
 * exists, creating one if the slot is missing or null. Cleaning stops the scene music, destroys
 * and forgets the cameras, then cleans the pools except the listed ones. Destroying runs that
 * clean first. Entity and effect lists are kept for subclasses, with a lookup by transform.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Common;
using WXlsx;

public abstract class GameScene : WScene
{
    /// <summary>
    /// Keyed by camera class; the update loops call each value directly, so every entry must hold a
    /// non-null camera.
    /// </summary>
    protected Dictionary<Type, WCamera> _type2LCameraDict = new Dictionary<Type, WCamera>();
    /// <summary>
    /// Searched by GetEntityByChildren; nothing in this class adds to it.
    /// </summary>
    protected List<BounceEntity> _allEntityList = new List<BounceEntity>();
    protected List<WEffect> _allEffectEntity = new List<WEffect>();  
    private List<BounceEntity> _tempWaitRemoveEntityList = new List<BounceEntity>();
    private Type tempType = null;

    public Dictionary<Type, WCamera> ICameraDict
    {
        get
        {
            return _type2LCameraDict;
        }
    }

    public override bool Enter(WSceneLoader loader)
    {
        // Cameras are set up only when the base enter succeeds; a false from base is returned
        // unchanged.
        if (base.Enter(loader))
        {
            if (!_type2LCameraDict.ContainsKey(typeof(GamingCamera)))
            {
                _type2LCameraDict.Add(typeof(GamingCamera), null);
            }
            // A camera already in the slot is kept, so re-entering without a clean reuses it.
            if (_type2LCameraDict[typeof(GamingCamera)] == null)
            {
                _type2LCameraDict[typeof(GamingCamera)] = new GamingCamera(this);
            }
            return true;
        }

        return false;
    }

    public override void DoUpdate()
    {
        base.DoUpdate();

        foreach (var camera in _type2LCameraDict.Values)
        {
            camera.DoUpdate();
        }
    }

    public override void DoFixedUpdate()
    {
        base.DoFixedUpdate();

        foreach (var camera in _type2LCameraDict.Values)
        {
            camera.DoFixedUpdate();
        }
    }

    public override void DoLateUpdate()
    {
        base.DoLateUpdate();

        foreach (var item in _type2LCameraDict.Values)
        {
            item.DoLateUpdate();
        }
    }

    /// <summary>
    /// Music stops before cameras and pools go away, and the pools are cleared before base.DoClean
    /// runs; the listed pool types, loaded once at launch, are kept and every other pool is dropped.
    /// </summary>
    public override void DoClean()
    {
        WEntry.instance.GetManager<WAudioManager>().Stop(sceneLoader.sceneRowData.music);
        foreach (var item in _type2LCameraDict.Values)
        {
            item.DoDestroy();
        }
        // Emptied after the cameras are destroyed, so the next Enter builds a fresh GamingCamera.
        _type2LCameraDict.Clear();
        WEntry.instance.GetManager<WPoolManager>().DoClean(new Type[] { typeof(WGameObjectPool), 
                                                            typeof(GameAtlasPool), 
                                                            typeof(WPanelPool),
                                                            typeof(WComponentPool),
                                                            typeof(WUIEffectPool),
                                                            typeof(WShaderPool),
                                                            typeof(WAudioPool),
                                                            typeof(WMainfestPool),
                                                            typeof(WSheetDataPool) }, true);
        base.DoClean();
    }

    public override void DoDestroy()
    {
        // DoClean runs before base.DoDestroy, so destroying always stops music, tears down cameras
        // and cleans pools.
        DoClean();
        base.DoDestroy();
    }

    /// <summary>
    /// Linear scan that matches childTf against each entity's own transform or its loaded
    /// GameObject's transform, not against deeper children. It returns the first match cast to T,
    /// or null when nothing matches or the match isn't a T.
    /// </summary>
    public virtual T GetEntityByChildren<T>(Transform childTf) where T : BounceEntity
    {
        for (int i = 0, imax = _allEntityList.Count; i < imax; i++)
        {
            if (_allEntityList[i].transform == childTf)
            {
                return _allEntityList[i] as T;
            }
            if (_allEntityList[i].loadGameobject != null && _allEntityList[i].loadGameobject.transform == childTf)
            {
                return _allEntityList[i] as T;
            }
        }
        return null;
    }

    /// <summary>
    /// Returns the first camera whose type is T or derives from T, in dictionary enumeration order,
    /// or null if none does.
    /// </summary>
    public T GetCamera<T>() where T : WCamera
    {
        var tp = typeof(T);
        foreach (var camera in _type2LCameraDict.Values)
        {
            if (camera.GetType().IsSubclassOf(tp) || camera.GetType() == tp)
            {
                return (T)camera;
            }
        }
        return null;
    }

    public override void DoOnGUI()
    {
        base.DoOnGUI();

        foreach (var item in _type2LCameraDict)
        {
            item.Value.DoOnGUI();
        }
    }
}
