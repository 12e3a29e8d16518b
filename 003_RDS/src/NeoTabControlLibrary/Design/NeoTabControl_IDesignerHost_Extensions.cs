/*
 * Declares a delegate type for methods that take a designer host and one untyped parameter and
 * return an object.
 */
using System;
using System.ComponentModel.Design;

namespace NeoTabControlLibrary.Design
{
    public delegate object TransactionMethod(IDesignerHost host, Object parameter);
}
