@echo off
rem Stand-in for the GDAL shell set-up batch that a Windows GDAL install ships: GDAL's
rem tools are on PATH here, so there is nothing to set up.
