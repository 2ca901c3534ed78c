/*
 * Contract exposing settable Region and City strings, which IFactory inherits.
 */
using System.Drawing;
using devDept.Eyeshot.Entities;

namespace welravo.BaseClasses
{
    public interface IClimate
    {
        string Region { get; set; }
        string City { get; set; }
    }
}
