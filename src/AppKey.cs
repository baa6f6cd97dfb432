/*
 * Holds one public application key as a Guid field, initialized inline.
 */
using System;

public class AppKey
{
    public Guid ApplicationKey = new Guid("00000000-0000-0000-0000-000000000000");
}
