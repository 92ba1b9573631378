/*
 * A Monster built from a PetRequest that adds no behaviour of its own.
 */
using UnityEngine;

public class Partner : Monster
{
    public Partner(PetRequest born)
        : base(born)
    {
    }
}
