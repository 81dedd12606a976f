/*
 * Empty subclass of BlocerMono, the component type that AreaBlocker casts its block's mono to.
 */
using UnityEngine;

public class AreaBlocerMono : BlocerMono
{
}
