/*
 * Contract for objects a trampoline acts on, exposing their chest rigidbody.
 */
using UnityEngine;

public interface Itrampoline
{
    bool CanTramp();
    void SetTrampoline();
    Rigidbody2D ChestRB();
}
