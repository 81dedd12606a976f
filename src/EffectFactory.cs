/*
 * Pools EffectArea instances through a lazily created singleton. PopEffect takes the oldest pooled
 * instance or creates a new one, and PushEffect ignores null and duplicates so an instance cannot
 * be handed out twice. Callers must Reset a popped effect before use. The constructor overwrites
 * m_Instance, so any later new EffectFactory() replaces the singleton.
 */
using UnityEngine;
using System.Collections.Generic;


public class EffectFactory
{
    private static EffectFactory m_Instance;
    public static EffectFactory Instance
    {
        get
        {
            if (m_Instance == null)
            {
                m_Instance = new EffectFactory();
            }
            return m_Instance;
        }
    }

    List<EffectArea> m_EffectPools = new List<EffectArea>();
    public EffectFactory()
    {
        m_Instance = this;
    }

    public EffectArea PopEffect()
    {
        if (m_EffectPools.Count > 0)
        {
            var effect = m_EffectPools[0];
            m_EffectPools.RemoveAt(0);
            return effect;
        }
        return new EffectArea();
    }

    public void PushEffect(EffectArea effect)
    {
        if (effect != null && !m_EffectPools.Contains(effect))
        {
            m_EffectPools.Add(effect);
        }
    }

}
