/*
 * Interface with one method returning a System.Type, whose choice is left to implementers.
 */
using System;

public interface IRegisteredComponent
{
    System.Type GetRegisteredComponentBaseClassType();
}
