<?xml version="1.0" encoding="utf-8"?>
<!-- Converts a job of an older version: copies it over and writes the current version block. -->
<xsl:stylesheet version="1.0" xmlns:xsl="http://www.w3.org/1999/XSL/Transform">
  <xsl:param name="PARAM_SensorSupportsResolution" select="true()"/>
  <xsl:param name="PARAM_SensorSupportsWindowing" select="true()"/>
  <xsl:variable name="current">8.1.271.0</xsl:variable>

  <xsl:template match="@*|node()">
    <xsl:copy>
      <xsl:apply-templates select="@*|node()"/>
    </xsl:copy>
  </xsl:template>

  <xsl:template match="fileVersionInfo">
    <fileVersionInfo>
      <Creator>
        <xsl:copy-of select="Creator/Name"/>
        <Version><xsl:value-of select="$current"/></Version>
      </Creator>
      <ReadabilityFirmwareVersions>
        <Partial><xsl:value-of select="$current"/></Partial>
        <Full><xsl:value-of select="$current"/></Full>
      </ReadabilityFirmwareVersions>
    </fileVersionInfo>
  </xsl:template>
</xsl:stylesheet>
