/*
 * Declares an empty Language class in the Language namespace, with no members.
 */
using UnityEngine;

namespace Language {
    public class Language
    {
        
    }
}
